using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

// Drawing surfaces of DrawPanel: points go through transf into plot coordinates (pixels, Y up)
// and are drawn through System.Drawing.
namespace TeltaZo
{
	public abstract class Plot : IDisposable
	{
		[Flags]
		public enum ShapeState { Normal = 0, Selected = 1, Selectable = 2 }

		/// <summary>
		/// What DrawPanel draws and picks: a named shape with children.
		/// </summary>
		public interface IShape
		{
			string Name { get; }
			bool Visible { get; }
			bool Enabled { get; }
			bool IsSelectable { get; }
			IEnumerable<IShape> GetChilds { get; }
			void Draw(Plot plot, ShapeState state, bool fast);
		}

		/// <summary>
		/// A triangle or quad of a face list: indexes of its points, the fourth below zero for a
		/// triangle.
		/// </summary>
		public class Face
		{
			public int[] vertex = { -1, -1, -1, -1 };
		}

		public class ColoredVertex3d
		{
			public Point3d p;
			public Color color;
		}

		public class PlotStyle
		{
			public Color Color = Color.Black;
			public double Width = 1;
			public Color FillColor = Color.Empty;

			public void Set(Color color, double width)
			{
				Color = color;
				Width = width;
			}
		}

		public PlotStyle style = new PlotStyle();
		public SmoothingMode smoothingMode = SmoothingMode.AntiAlias;
		public Font font = SystemFonts.DefaultFont;
		public Color backColor = Color.White;
		public bool lighting;
		public int width, height;
		Transform3d m_transf = Transform3d.Identity;
		Point2d current = new Point2d(0, 0);

		/// <summary>
		/// The extents of what was drawn, in plot coordinates; null until something is drawn.
		/// </summary>
		public Point3d min = Point3d.Null, max = Point3d.Null;

		protected Plot(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public virtual Transform3d transf
		{
			get { return m_transf; }
			set { m_transf = value; }
		}

		public virtual double fullScale { get { return transf.Scale; } }

		public virtual void DoTransform(ref Point3d p) { p = p * transf; }

		public virtual void ReverseTransform(ref Point3d p) { p = p * transf.Inverse(); }

		public virtual Point3d ScreenToWorld(Point2d p) { return new Point3d(p, 0) * transf.Inverse(); }

		public virtual double ScreenToWorld(double length) { return length / fullScale; }

		Point3d Transformed(Point3d p)
		{
			Point3d q = new Point3d(p);
			DoTransform(ref q);
			Extend(q);
			return q;
		}

		void Extend(Point3d p)
		{
			if (min.IsNull())
			{
				min = new Point3d(p);
				max = new Point3d(p);
				return;
			}
			min = new Point3d(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y), Math.Min(min.Z, p.Z));
			max = new Point3d(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y), Math.Max(max.Z, p.Z));
		}

		public void MoveTo(double x, double y) { current = new Point2d(x, y); }

		public void LineTo(double x, double y)
		{
			Line(new Point3d(current, 0), new Point3d(x, y, 0));
			current = new Point2d(x, y);
		}

		public void Line(Point3d a, Point3d b)
		{
			Polyg3d pol = new Polyg3d();
			pol.Add(Transformed(a));
			pol.Add(Transformed(b));
			DoPolyg(pol);
		}

		/// <summary>
		/// The polygon (a closed face when filled, an open polyline otherwise).
		/// </summary>
		public void Polyg(Polyg3d polygon)
		{
			Polyg3d pol = new Polyg3d { Fill = polygon.Fill };
			foreach (Point3d p in polygon)
				pol.Add(Transformed(p));
			DoPolyg(pol);
		}

		public void Rectangle(Point2d p1, Point2d p2, bool filled)
		{
			Polyg3d pol = new Polyg3d { Fill = filled };
			pol.Add(new Point3d(p1.X, p1.Y, 0));
			pol.Add(new Point3d(p2.X, p1.Y, 0));
			pol.Add(new Point3d(p2.X, p2.Y, 0));
			pol.Add(new Point3d(p1.X, p2.Y, 0));
			if (!filled)
				pol.Add(new Point3d(p1.X, p1.Y, 0));
			Polyg(pol);
		}

		public void FillRectangle(double x, double y, double w, double h, bool filled)
		{
			Rectangle(new Point2d(x, y), new Point2d(x + w, y + h), filled);
		}

		public virtual void PolyFace(List<Point3d> points, List<Face> faces, IEnumerable<Color> verticesColor, bool smooth = false)
		{
			Color color = verticesColor.FirstOrDefault();
			if (!color.IsEmpty)
				style.FillColor = color;
			DoPolyFace(points.Select(Transformed).ToList(), faces, smooth);
		}

		public virtual void Draw(IEnumerable<ColoredVertex3d> coloredVertex3d)
		{
			Polyg3d pol = new Polyg3d { Fill = true };
			foreach (ColoredVertex3d v in coloredVertex3d)
			{
				pol.Add(Transformed(v.p));
				style.FillColor = v.color;
			}
			DoPolyg(pol);
		}

		/// <summary>
		/// Draws a polygon already in plot coordinates.
		/// </summary>
		protected virtual void DoPolyg(Polyg3d pol) { }

		protected virtual void DoCircle(Point2d pSource, Point3d pTarget, double radius, bool filled) { }

		/// <summary>
		/// Draws the faces of points already in plot coordinates.
		/// </summary>
		protected virtual void DoPolyFace(List<Point3d> points, List<Face> faces, bool smooth = false)
		{
			foreach (Face f in faces)
			{
				Polyg3d pol = new Polyg3d { Fill = true };
				foreach (int i in f.vertex.Where(v => v >= 0))
					pol.Add(points[i]);
				DoPolyg(pol);
			}
		}

		/// <summary>
		/// Puts out what is still held back; plots that draw at once have nothing to put out.
		/// </summary>
		public virtual void Flush() { }

		public virtual void Dispose() { Flush(); }
	}

	/// <summary>
	/// A plot that only measures the extents of what is drawn.
	/// </summary>
	public class PlotNoDraw : Plot
	{
		public PlotNoDraw() : base(0, 0) { }
	}

	/// <summary>
	/// Draws straight onto a Graphics of the given size; plot Y grows upward.
	/// </summary>
	public class PlotGraphics : Plot
	{
		protected Graphics graphics;

		public PlotGraphics(Graphics g, int width, int height) : base(width, height)
		{
			graphics = g;
		}

		protected PointF ToScreen(Point3d p) { return new PointF((float)p.X, (float)(height - p.Y)); }

		protected override void DoPolyg(Polyg3d pol)
		{
			if (pol.Count == 0)
				return;
			graphics.SmoothingMode = smoothingMode;
			PointF[] points = pol.Select(ToScreen).ToArray();
			if (pol.Fill && points.Length > 2)
			{
				using (var brush = new SolidBrush(style.FillColor.IsEmpty ? style.Color : style.FillColor))
					graphics.FillPolygon(brush, points);
			}
			else if (points.Length > 1)
			{
				using (var pen = new Pen(style.Color, (float)style.Width))
					graphics.DrawLines(pen, points);
			}
		}

		protected override void DoCircle(Point2d pSource, Point3d pTarget, double radius, bool filled)
		{
			graphics.SmoothingMode = smoothingMode;
			var r = new RectangleF((float)(pSource.X - radius), (float)(height - pSource.Y - radius), (float)(2 * radius), (float)(2 * radius));
			if (filled)
			{
				using (var brush = new SolidBrush(style.FillColor.IsEmpty ? style.Color : style.FillColor))
					graphics.FillEllipse(brush, r);
			}
			else
			{
				using (var pen = new Pen(style.Color, (float)style.Width))
					graphics.DrawEllipse(pen, r);
			}
		}
	}

	/// <summary>
	/// Draws onto a bitmap, first filled with the background colour.
	/// </summary>
	public class PlotBitmap : PlotGraphics
	{
		public readonly Bitmap bitmap;

		public PlotBitmap(Bitmap bitmap, Color background) : base(Graphics.FromImage(bitmap), bitmap.Width, bitmap.Height)
		{
			this.bitmap = bitmap;
			backColor = background;
			graphics.Clear(background);
		}

		public override void Dispose()
		{
			base.Dispose();
			graphics.Dispose();
		}
	}

	/// <summary>
	/// Solid view: faces are held back and painted far to near (painter's algorithm), only those
	/// between zMin and zMax, shaded by how much they face the viewer when lighting is on.
	/// </summary>
	public class PlotGL : PlotGraphics
	{
		readonly double zMin, zMax;
		readonly Bitmap own;
		readonly List<(Polyg3d polygon, Color color, double width)> faces = new List<(Polyg3d, Color, double)>();

		public PlotGL(int width, int height, double zMin, double zMax) : this(null, width, height, zMin, zMax) { }

		public PlotGL(Graphics g, int width, int height, double zMin, double zMax)
			: base(g, width, height)
		{
			if (g == null)
			{
				own = new Bitmap(Math.Max(1, width), Math.Max(1, height));
				graphics = Graphics.FromImage(own);
			}
			this.zMin = zMin;
			this.zMax = zMax;
		}

		protected override void DoPolyg(Polyg3d pol)
		{
			if (pol.Count == 0 || pol.Any(p => p.Z < zMin || p.Z > zMax))
				return;
			Color color = pol.Fill && !style.FillColor.IsEmpty ? style.FillColor : style.Color;
			faces.Add((pol, color, style.Width));
		}

		public override void Flush()
		{
			if (faces.Count == 0)
				return;
			graphics.Clear(backColor);
			Color savedColor = style.Color, savedFill = style.FillColor;
			double savedWidth = style.Width;
			foreach (var f in faces.OrderBy(f => f.polygon.Average(p => p.Z)))
			{
				Color c = f.color;
				if (lighting && f.polygon.Fill && f.polygon.Count > 2)
				{
					double shade = 0.4 + 0.6 * Math.Abs(f.polygon.NormalPlane().normal.Z);
					c = Color.FromArgb(c.A, (int)(c.R * shade), (int)(c.G * shade), (int)(c.B * shade));
				}
				style.Color = c;
				style.FillColor = c;
				style.Width = f.width;
				base.DoPolyg(f.polygon);
			}
			style.Color = savedColor;
			style.FillColor = savedFill;
			style.Width = savedWidth;
			faces.Clear();
		}

		public override void Dispose()
		{
			base.Dispose();
			if (own != null)
				graphics.Dispose();
		}
	}
}
