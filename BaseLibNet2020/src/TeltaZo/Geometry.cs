using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

// Plane and space geometry DrawPanel draws with. Transforms act on row vectors: p * T, and A * B
// applies A first, then B.
namespace TeltaZo
{
	public class Point2d
	{
		public double X, Y;

		public Point2d(double x, double y) { X = x; Y = y; }

		public static Point2d operator +(Point2d a, Point2d b) { return new Point2d(a.X + b.X, a.Y + b.Y); }

		public bool IsNull() { return double.IsNaN(X) || double.IsNaN(Y); }

		public bool IsInside(DRect r) { return r.Contains(this); }

		/// <summary>
		/// Even-odd test: a point on no edge is inside when a ray to +X crosses the outline an odd
		/// number of times.
		/// </summary>
		public bool IsInside(Polyg2d polygon)
		{
			bool inside = false;
			for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
			{
				Point2d a = polygon[i], b = polygon[j];
				if ((a.Y > Y) != (b.Y > Y) && X < (b.X - a.X) * (Y - a.Y) / (b.Y - a.Y) + a.X)
					inside = !inside;
			}
			return inside;
		}

		public override string ToString() { return X + ";" + Y; }
	}

	public class Point3d
	{
		public double X, Y, Z;

		public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
		public Point3d(Point3d p) : this(p.X, p.Y, p.Z) { }
		public Point3d(Point2d p, double z) : this(p.X, p.Y, z) { }

		/// <summary>
		/// The null point: every coordinate NaN.
		/// </summary>
		public static Point3d Null { get { return new Point3d(double.NaN, double.NaN, double.NaN); } }

		public bool IsNull() { return double.IsNaN(X) || double.IsNaN(Y) || double.IsNaN(Z); }

		public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }

		public static Point3d operator +(Point3d a, Point3d b) { return new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Point3d operator -(Point3d a, Point3d b) { return new Point3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Point3d operator -(Point3d a) { return new Point3d(-a.X, -a.Y, -a.Z); }
		public static Point3d operator *(Point3d a, double v) { return new Point3d(a.X * v, a.Y * v, a.Z * v); }
		public static Point3d operator *(Point3d p, Transform3d t) { return t.Apply(p); }

		/// <summary>
		/// The direction of the point seen from the origin: azimuth from +X toward +Y, elevation
		/// above the XY plane; (0, 0, 1) gives azimuth 0 and elevation 90 degrees.
		/// </summary>
		public void GetAngles(ref Angle azimuth, ref Angle elevation)
		{
			azimuth = new Angle(Math.Atan2(Y, X), Angle.Rad);
			elevation = new Angle(Math.Atan2(Z, Math.Sqrt(X * X + Y * Y)), Angle.Rad);
		}

		public Point2d To2d() { return new Point2d(X, Y); }

		public override string ToString() { return X + ";" + Y + ";" + Z; }
	}

	/// <summary>
	/// Plane affine transform: x' = a x + c y + e, y' = b x + d y + f.
	/// </summary>
	public class Transform2d
	{
		public double a = 1, b, c, d = 1, e, f;

		public Transform2d() { }

		Transform2d(double a, double b, double c, double d, double e, double f)
		{
			this.a = a; this.b = b; this.c = c; this.d = d; this.e = e; this.f = f;
		}

		public static Transform2d Translate(double dx, double dy) { return new Transform2d(1, 0, 0, 1, dx, dy); }

		public static Transform2d Scale(double s) { return new Transform2d(s, 0, 0, s, 0, 0); }

		public static Transform2d Scale(double sx, double sy) { return new Transform2d(sx, 0, 0, sy, 0, 0); }

		/// <summary>
		/// Maps source into target less margin on every side; with keepAspect both axes take the
		/// smaller scale and the leftover space is shared by alignX/alignY (0.5 centres).
		/// </summary>
		public static Transform2d Fit(DRect source, DRect target, double margin, bool keepAspect, double alignX, double alignY)
		{
			double tw = target.Width - 2 * margin, th = target.Height - 2 * margin;
			double sx = source.Width > 0 ? tw / source.Width : 1, sy = source.Height > 0 ? th / source.Height : 1;
			if (source.Width <= 0) sx = sy;
			if (source.Height <= 0) sy = sx;
			if (keepAspect)
				sx = sy = Math.Min(sx, sy);
			double ox = target.X1 + margin + (tw - source.Width * sx) * alignX;
			double oy = target.Y1 + margin + (th - source.Height * sy) * alignY;
			return Translate(-source.X1, -source.Y1) * Scale(sx, sy) * Translate(ox, oy);
		}

		public static Transform2d operator *(Transform2d m, Transform2d n)
		{
			return new Transform2d(
				m.a * n.a + m.b * n.c, m.a * n.b + m.b * n.d,
				m.c * n.a + m.d * n.c, m.c * n.b + m.d * n.d,
				m.e * n.a + m.f * n.c + n.e, m.e * n.b + m.f * n.d + n.f);
		}

		public Point2d Apply(Point2d p) { return new Point2d(a * p.X + c * p.Y + e, b * p.X + d * p.Y + f); }
	}

	/// <summary>
	/// Space affine transform as a 4x4 matrix acting on row vectors (x, y, z, 1).
	/// </summary>
	public class Transform3d
	{
		readonly double[,] m = new double[4, 4];

		Transform3d() { }

		public Transform3d(Transform2d t)
		{
			m[0, 0] = t.a; m[0, 1] = t.b;
			m[1, 0] = t.c; m[1, 1] = t.d;
			m[2, 2] = 1;
			m[3, 0] = t.e; m[3, 1] = t.f; m[3, 3] = 1;
		}

		public static Transform3d Identity
		{
			get
			{
				var t = new Transform3d();
				for (int i = 0; i < 4; i++) t.m[i, i] = 1;
				return t;
			}
		}

		public static Transform3d Translate(Point3d p)
		{
			var t = Identity;
			t.m[3, 0] = p.X; t.m[3, 1] = p.Y; t.m[3, 2] = p.Z;
			return t;
		}

		public static Transform3d RotateZ(Angle angle)
		{
			double cos = Math.Cos(angle), sin = Math.Sin(angle);
			var t = Identity;
			t.m[0, 0] = cos; t.m[0, 1] = sin;
			t.m[1, 0] = -sin; t.m[1, 1] = cos;
			return t;
		}

		public static Transform3d RotateX(Angle angle)
		{
			double cos = Math.Cos(angle), sin = Math.Sin(angle);
			var t = Identity;
			t.m[1, 1] = cos; t.m[1, 2] = sin;
			t.m[2, 1] = -sin; t.m[2, 2] = cos;
			return t;
		}

		/// <summary>
		/// Turns the scene so that it is seen from viewPoint toward the origin: the view
		/// direction becomes -Z and the vertical of the scene stays up on screen; (0, 0, 1), the
		/// plan view, is the identity.
		/// </summary>
		public static Transform3d View(Point3d viewPoint)
		{
			if (Math.Sqrt(viewPoint.X * viewPoint.X + viewPoint.Y * viewPoint.Y) < 1e-12)
				return viewPoint.Z >= 0 ? Identity : RotateX(new Angle(Math.PI, Angle.Rad));
			Angle azimuth = null, elevation = null;
			viewPoint.GetAngles(ref azimuth, ref elevation);
			return RotateZ(new Angle(-Math.PI / 2 - azimuth, Angle.Rad)) * RotateX(new Angle(elevation - Math.PI / 2, Angle.Rad));
		}

		public static Transform3d operator *(Transform3d x, Transform3d y)
		{
			var t = new Transform3d();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						t.m[i, j] += x.m[i, k] * y.m[k, j];
			return t;
		}

		public Point3d Apply(Point3d p)
		{
			return new Point3d(
				p.X * m[0, 0] + p.Y * m[1, 0] + p.Z * m[2, 0] + m[3, 0],
				p.X * m[0, 1] + p.Y * m[1, 1] + p.Z * m[2, 1] + m[3, 1],
				p.X * m[0, 2] + p.Y * m[1, 2] + p.Z * m[2, 2] + m[3, 2]);
		}

		/// <summary>
		/// The scale of lengths in the view plane.
		/// </summary>
		public double Scale { get { return Math.Sqrt(Math.Abs(m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0])); } }

		/// <summary>
		/// The inverse of the affine transform (Gauss-Jordan on the 4x4 matrix).
		/// </summary>
		public Transform3d Inverse()
		{
			double[,] a = (double[,])m.Clone();
			var r = Identity;
			for (int col = 0; col < 4; col++)
			{
				int pivot = col;
				for (int row = col + 1; row < 4; row++)
					if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col])) pivot = row;
				if (Math.Abs(a[pivot, col]) < 1e-300)
					throw new InvalidOperationException("Singular transform");
				for (int k = 0; k < 4; k++)
				{
					double tmp = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = tmp;
					tmp = r.m[col, k]; r.m[col, k] = r.m[pivot, k]; r.m[pivot, k] = tmp;
				}
				double p = a[col, col];
				for (int k = 0; k < 4; k++) { a[col, k] /= p; r.m[col, k] /= p; }
				for (int row = 0; row < 4; row++)
				{
					if (row == col) continue;
					double factor = a[row, col];
					for (int k = 0; k < 4; k++) { a[row, k] -= factor * a[col, k]; r.m[row, k] -= factor * r.m[col, k]; }
				}
			}
			return r;
		}
	}

	/// <summary>
	/// Axis-aligned rectangle; the null rectangle (from Defs.Null) is empty and is the neutral
	/// element of the union operator |.
	/// </summary>
	public class DRect
	{
		public double X1 = double.NaN, Y1 = double.NaN, X2 = double.NaN, Y2 = double.NaN;

		DRect() { }

		public DRect(double x1, double y1, double x2, double y2)
		{
			X1 = Math.Min(x1, x2); X2 = Math.Max(x1, x2);
			Y1 = Math.Min(y1, y2); Y2 = Math.Max(y1, y2);
		}

		public DRect(Point2d p1, Point2d p2) : this(p1.X, p1.Y, p2.X, p2.Y) { }

		public static implicit operator DRect(Defs.TNull n) { return new DRect(); }

		public bool IsNull() { return double.IsNaN(X1); }

		public double Width { get { return IsNull() ? 0 : X2 - X1; } }
		public double Height { get { return IsNull() ? 0 : Y2 - Y1; } }

		public bool Contains(Point2d p)
		{
			return !IsNull() && p.X >= X1 && p.X <= X2 && p.Y >= Y1 && p.Y <= Y2;
		}

		public bool Intersects(DRect r)
		{
			return !IsNull() && !r.IsNull() && r.X1 <= X2 && r.X2 >= X1 && r.Y1 <= Y2 && r.Y2 >= Y1;
		}

		public static DRect operator |(DRect a, DRect b)
		{
			if (a == null || a.IsNull()) return b;
			if (b == null || b.IsNull()) return a;
			return new DRect(Math.Min(a.X1, b.X1), Math.Min(a.Y1, b.Y1), Math.Max(a.X2, b.X2), Math.Max(a.Y2, b.Y2));
		}
	}

	public class Polyg2d : List<Point2d>
	{
		public Polyg2d() { }
		public Polyg2d(IEnumerable<Point2d> points) : base(points) { }

		public DRect Bounds
		{
			get
			{
				DRect r = Defs.Null;
				foreach (Point2d p in this)
					r |= new DRect(p, p);
				return r;
			}
		}
	}

	public class Polyg3d : List<Point3d>
	{
		/// <summary>
		/// True for a filled face, false for an outline.
		/// </summary>
		public bool Fill;

		/// <summary>
		/// Adds a copy of p and returns the polygon, so additions chain.
		/// </summary>
		public Polyg3d AddPolyClone(Point3d p)
		{
			Add(new Point3d(p));
			return this;
		}

		/// <summary>
		/// The plane of the polygon, its normal by Newell's method (counter-clockwise seen from
		/// +Z gives +Z).
		/// </summary>
		public Plane NormalPlane()
		{
			var n = new Point3d(0, 0, 0);
			var c = new Point3d(0, 0, 0);
			for (int i = 0; i < Count; i++)
			{
				Point3d p = this[i], q = this[(i + 1) % Count];
				n.X += (p.Y - q.Y) * (p.Z + q.Z);
				n.Y += (p.Z - q.Z) * (p.X + q.X);
				n.Z += (p.X - q.X) * (p.Y + q.Y);
				c += p;
			}
			return new Plane(Count > 0 ? c * (1.0 / Count) : c, n);
		}

		/// <summary>
		/// The projection on the XY plane (the screen, once the polygon is transformed).
		/// </summary>
		public Polyg2d iProject() { return new Polyg2d(this.Select(p => p.To2d())); }
	}

	public class Plane
	{
		public readonly Point3d origin, normal;

		public Plane(Point3d origin, Point3d normal)
		{
			this.origin = origin;
			double l = normal.Length;
			this.normal = l > 0 ? normal * (1 / l) : normal;
		}

		/// <summary>
		/// A plane with a normal; picking also needs it not to stand edge-on to the view.
		/// </summary>
		public bool IsAvailable { get { return normal.Length > 0.5 && Math.Abs(normal.Z) > 1e-9; } }

		/// <summary>
		/// The point of the plane above p (same X and Y); the null point when the plane is
		/// edge-on.
		/// </summary>
		public Point3d PointAt(Point2d p)
		{
			if (Math.Abs(normal.Z) < 1e-9)
				return Point3d.Null;
			double z = origin.Z - (normal.X * (p.X - origin.X) + normal.Y * (p.Y - origin.Y)) / normal.Z;
			return new Point3d(p.X, p.Y, z);
		}
	}

	/// <summary>
	/// A full circle in the XY plane.
	/// </summary>
	public class Arc3d
	{
		public readonly Point2d center;
		public readonly double radius;
		public readonly int minSegments;

		public Arc3d(Point2d center, double radius, int minSegments)
		{
			this.center = center;
			this.radius = radius;
			this.minSegments = minSegments;
		}

		/// <summary>
		/// The circle as a polygon whose chords stray at most tolerance from it (never fewer than
		/// minSegments sides).
		/// </summary>
		public Polyg3d GetPolyg(double tolerance)
		{
			int n = minSegments;
			if (tolerance > 0 && tolerance < radius)
				n = Math.Max(n, (int)Math.Ceiling(Math.PI / Math.Acos(1 - tolerance / radius)));
			var pol = new Polyg3d();
			for (int i = 0; i < n; i++)
			{
				double t = 2 * Math.PI * i / n;
				pol.Add(new Point3d(center.X + radius * Math.Cos(t), center.Y + radius * Math.Sin(t), 0));
			}
			return pol;
		}
	}

	/// <summary>
	/// A value with the unit it is expressed in.
	/// </summary>
	public class ValueWithUnit
	{
		public double value;
		public object unitType;

		public ValueWithUnit(double value, object unitType)
		{
			this.value = value;
			this.unitType = unitType;
		}

		public void SetValue(double value) { this.value = value; }
	}

	/// <summary>
	/// A colour as one 32-bit ARGB value.
	/// </summary>
	public struct Color32
	{
		public int argb;

		public Color32(Color c) { argb = c.ToArgb(); }

		public static implicit operator Color(Color32 c) { return Color.FromArgb(c.argb); }
		public static implicit operator Color32(Color c) { return new Color32(c); }
	}
}
