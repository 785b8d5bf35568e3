/*
 * Represents a plane angle stored as radians in one double, with the Defs.Null sentinel marking an
 * undefined angle. Instances are built from degrees, radians, a cosine/sine pair or the null
 * marker, and the DegType and RadType tags pick the unit. Arithmetic, trigonometric properties and
 * degree conversion pass the sentinel through instead of computing with it. Normalize folds the
 * value into [0, 2π) or [−π, π), and Dist uses it to give the smallest separation of two
 * directions. The serialized form is degrees formatted in US culture.
 */
using System;
using Microsoft.Win32;
using System.Xml.Serialization;
using BelleLio;

namespace TeltaZo
{
    [XmlRoot(ElementName = "TeltaZo.Angle")]
    [AlternateNames("TeltaZo.TAngle")]
	[Serialize(null, null, true, Int32.MaxValue, false, 0, false, false, false)]
	public class Angle : ICopyable<Angle>, ISerializableAsValue, ICloneable<Angle>, IDeepCopy
	{
		public class DegType
		{
			// Angle.Deg * v: v degrees.
			public static Angle operator *(DegType t, double v) { return new Angle(v, Deg); }
		}
		public class RadType { }
		public enum NormalizationType { ZeroFull, AbsPGrec };

		double pAngle;

		/// <summary>
		/// The constructors never read these values; only the static type of Deg or Rad selects the
		/// degree or radian overload.
		/// </summary>
		public static DegType Deg;
		public static RadType Rad;

		public Angle() { pAngle = 0; }

		public Angle(Angle a) { pAngle = a.pAngle; }

		public Angle(Defs.TNull Null) { pAngle = (double)Defs.Null; }

		/// <summary>
		/// This goes through the deg setter, which converts degrees to radians.
		/// </summary>
		public Angle(double v, DegType type) { deg = v; }

		public Angle(double v, RadType type) { pAngle = v; }

		public Angle(double cos, double sin)
		{
			double norm = Math.Sqrt(cos * cos + sin * sin);
			// A vector shorter than 1e-8 has no direction, so the angle becomes null.
			if (norm < 0.00000001)
				pAngle = (double)Defs.Null;
			else if (Math.Abs(cos) < 0.00000001)
				pAngle = sin > 0.00000001 ? Angle.PI_2 : Angle.PI_2 * 3.0;
			else
			{
				double s = sin / norm;
				double c = cos / norm;
				// acos gives a value in [0, π], and a negative sine reflects it to 2π − acos, so
				// the result lies in [0, 2π). Example: cos = 1, sin = −1 gives acos = π/4, which
				// becomes 7π/4.
				double angle = Math.Asin(s) < 0 ? Angle.Full - Math.Acos(c) : Math.Acos(c);
				pAngle = angle;
			}
		}

		public override bool Equals(Object obj) // necessario da C# 2.0
		{
			Angle a = obj as Angle;
			if (a == (object)null)
				return false;
			return this == a;
		}

		public static implicit operator Angle(Defs.TNull Null)
		{
			return new Angle(Null);
		}

		public bool IsNull()
		{
			return isNull;
		}

		public override int GetHashCode() // necessario da C# 2.0
		{
			return pAngle.GetHashCode();
		}

		public double deg
		{
			// A null angle returns the sentinel itself, so it is not scaled as if it were radians.
			get { return isNull ? pAngle : 180 * pAngle / Math.PI; }
			set { pAngle = Math.PI * value / 180; }
		}

		public void Assign(Defs.TNull dummy)
		{
			pAngle = (double)dummy;
		}
		public void Assign(Angle a)
		{
			// A null reference is ignored and leaves the current value in place.
			if (a == null)
				return;
			pAngle = a.pAngle;
		}

		[Serialize(null, null, true, Int32.MaxValue, false, 0, false, false, false)]
		public double rad
		{
			get { return (pAngle); }
			set { pAngle = value; }
		}

		public override string ToString()
		{
			// A null angle prints a text looked up by id; any other angle prints its degrees
			// rounded to 2 decimals.
			if (isNull)
                return BaseLibNet2020.EmulatorFactory.GetString(10967);
			return Math.Round(deg, 2).ToString();
		}
		public double sin { get { return isNull ? pAngle : Math.Sin(pAngle); } }
		public double cos { get { return isNull ? pAngle : Math.Cos(pAngle); } }
		public double tan { get { return isNull ? pAngle : Math.Tan(pAngle); } }

		/// <summary>
		/// A null angle's sentinel goes through Math.Abs unchecked.
		/// </summary>
		public Angle abs { get { return new Angle(Math.Abs(rad), Angle.Rad); } }

		public static Angle operator +(Angle a1, Angle a2) 
		{ 
			if (a1.isNull || a2.isNull)
				return new Angle(Defs.Null);
			return new Angle(a1.pAngle + a2.pAngle, Angle.Rad); 
		}

		public static Angle operator -(Angle a) 
		{
			// A null operand is returned as the same instance, not as a new one.
			if (a.isNull)
				return a;
			return new Angle(-a.pAngle, Angle.Rad); 
		}
		public static Angle operator -(Angle a1, Angle a2) 
		{
			if (a1.isNull || a2.isNull)
				return new Angle(Defs.Null);
			return new Angle(a1.pAngle - a2.pAngle, Angle.Rad); 
		}

		public static Angle operator *(Angle a, double v) 
		{ 
			if (a.isNull || Defs.IsNull(v))
				return new Angle(Defs.Null);
			return new Angle(a.pAngle * v, Angle.Rad); 
		}
		public static Angle operator /(Angle a, double v) 
		{
			if (a.isNull || Defs.IsNull(v))
				return new Angle(Defs.Null);
			return new Angle(a.pAngle / v, Angle.Rad); 
		}

		/// <summary>
		/// This returns raw radians, and the sentinel for a null angle.
		/// </summary>
		public static implicit operator double(Angle a) { return a.pAngle; }

		public bool isNull { get { return Defs.IsNull(pAngle); } }
		public bool isZero { get { return MathUti.IsZero(pAngle); } }

		public void Normalize() { Normalize(NormalizationType.ZeroFull); }
		public void Normalize(NormalizationType NormType)
		{
			if (isNull)
				return;

			// Whole turns are added or removed one at a time until the value lies in [0, 2π).
			while (pAngle < 0)
				pAngle += Angle.Full;
			while (pAngle >= Angle.Full)
				pAngle -= Angle.Full;

			// Values within 0.0001 below a full turn snap to 0.
			if (Angle.Full - rad < 0.0001)
				pAngle = 0;

			// AbsPGrec then maps [π, 2π) to [−π, π). Example: −π/2 becomes 3π/2 under ZeroFull and
			// stays −π/2 under AbsPGrec.
			if (NormType == NormalizationType.AbsPGrec && pAngle >= Math.PI)
				pAngle -= Angle.Full;
		}

		public Angle Normalized() { return Normalized(NormalizationType.ZeroFull); }
		public Angle Normalized(NormalizationType NormType)
		{
			// The change is made on a copy, so the receiver keeps its value.
			Angle a = Copy();
			a.Normalize(NormType);
			return a;
		}

		public Angle Copy()
		{
			return new Angle(this);
		}

        public Angle Clone()
        {
            return new Angle(this);
        }

		//
		// Differenza di angoli :: essendo una differenza min la non-commutatività della propietà si semplifica nel calcolo
		// - in effetti a == -a : è la stessa direzione
		public Angle Dist(Angle _Ang)
		{
			if (isNull || _Ang.isNull)
				return new Angle(Defs.Null);

			// Each difference is normalized to [0, 2π) and folded to 2π − d when above π, so the
			// result lies in [0, π]. Example: 10° and 350° give −340° → 20° and 340° → 20°, so the
			// result is 20°.
			double d1 = (this - _Ang).Normalized().rad;
			if (d1 > Math.PI)
				d1 = Angle.Full - d1;

			double d2 = (_Ang - this).Normalized().rad;

			if (d2 > Math.PI)
				d2 = Angle.Full - d2;

			return new Angle(Math.Min(d1, d2), Angle.Rad);
		}

		///  ISerializable
		#region ISerializableAsValue Membri di
		public string SerializableValue
		{
			// Both directions use degrees in US culture; a null angle serializes to a null string.
			get { return IsNull() ? null : CultureUti.ToStringUSA(deg, 2); }
			set { deg = double.Parse(value, CultureUti.ciUSA); }
		}
		#endregion

		// Angoli principali

		public static Angle	Zero	{ get { return new Angle(0, Angle.Rad); } }
		/// <summary>
		/// These properties return a new instance on each call, so mutating one with Normalize or
		/// Assign affects no other caller.
		/// </summary>
		public static Angle Full	{ get { return new Angle(Math.PI * 2, Angle.Rad); } }

		public static Angle PI { get{ return new Angle(Math.PI, Angle.Rad); } }
		public static Angle PI_2 { get { return new Angle(Math.PI/2, Angle.Rad); } }
		public static Angle PI_4 { get { return new Angle(Math.PI/4, Angle.Rad); } }

		// Metodi di utilita
		public static Angle ATan(double tan)
		{
			return new Angle(Math.Atan(tan), Angle.Rad);
		}
		public static Angle ATan(double sin, double cos)
		{
			// Math.Atan2 returns a value in (−π, π], which is not normalized to [0, 2π) like the
			// cosine/sine constructor's result.
			return new Angle(Math.Atan2(sin, cos), Angle.Rad);
		}
	}
}
