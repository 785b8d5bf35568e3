/*
 * Numeric helpers: clamping, minimum and maximum that skip null-marked values, GCD and LCM,
 * rounding with a 1e-8 tolerance, fraction reduction, integer powers, and factorization backed by
 * a static prime cache that only grows. The divisor lists are built from that factorization. Unit
 * scaling looks up a factor by key, enum name or string in a dictionary and applies it to boxed
 * int, double or decimal values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaZo
{
	public static class MathUti
	{
		/// <summary>
		/// Min is tested first, so when Min &gt; Max, a value below Min returns Min.
		/// </summary>
		public static T Range<T>(T v, T Min, T Max) where T : System.IComparable
		{
			if (v.CompareTo(Min) < 0)
				return Min;
			if (v.CompareTo(Max) > 0)
				return Max;
			return v;
		}

		public static void Swap<T>(ref T v1, ref T v2)
		{
			T tmp = v2;
			v2 = v1;
			v1 = tmp;
		}

		/// <summary>
		/// A null argument, as judged by ReflectUti.IsNull, is skipped and the other one is
		/// returned; ties return v1.
		/// </summary>
		public static T Min<T>(T v1, T v2) where T : System.IComparable
		{
			if (ReflectUti.IsNull(v1))
				return v2;
			else if (ReflectUti.IsNull(v2))
				return v1;
			if (v1.CompareTo(v2) > 0)
				return v2;
			return v1;
		}

		public static T Min<T>(T v1, T v2, T v3) where T : System.IComparable
		{
			return Min(v1, Min(v2, v3));
		}

		public static T Min<T>(T v1, T v2, T v3, T v4) where T : System.IComparable
		{
			return Min(Min(v1, v2), Min(v3, v4));
		}

		public static T Max<T>(T v1, T v2) where T : System.IComparable
		{
			if (ReflectUti.IsNull(v1))
				return v2;
			else if (ReflectUti.IsNull(v2))
				return v1;
			if (v1.CompareTo(v2) < 0)
				return v2;
			return v1;
		}

		/// <summary>
		/// Returns whichever argument has the smaller magnitude, keeping its sign, and ties go to
		/// v2: MinSgn(-1, 4) gives -1.
		/// </summary>
		public static double MinSgn(double v1, double v2)
		{
			if (Defs.IsNull(v1))
				return v2;
			else if (Defs.IsNull(v2))
				return v1;
			if (Math.Abs(v1) >= Math.Abs(v2))
				return v2;
			return v1;
		}

		/// <summary>
		/// Returns whichever argument has the larger magnitude, keeping its sign, and ties go to
		/// v2: MaxSgn(-5, 3) gives -5.
		/// </summary>
		public static double MaxSgn(double v1, double v2)
		{
			if (Defs.IsNull(v1))
				return v2;
			else if (Defs.IsNull(v2))
				return v1;
			if (Math.Abs(v1) <= Math.Abs(v2))
				return v2;
			return v1;
		}

		public static double MaxSgn(double v1, double v2, double v3)
		{
			return MaxSgn(MaxSgn(v1, v2), v3);
		}

		public static double MaxSgn(double v1, double v2, double v3, double v4)
		{
			return MaxSgn(MaxSgn(v1, v2), MaxSgn(v3, v4));
		}

		public static T Max<T>(T v1, T v2, T v3) where T : System.IComparable
		{
			return Max(v1, Max(v2, v3));
		}

		public static T Max<T>(T v1, T v2, T v3, T v4) where T : System.IComparable
		{
			return Max(Max(v1, v2), Max(v3, v4));
		}

		public static T Max<T>(T v1, T v2, T v3, T v4, T v5) where T : System.IComparable
		{
			return Max(Max(Max(v1, v2), Max(v3, v4)), v5);
		}

		public static T Max<T>(T v1, T v2, T v3, T v4, T v5, T v6) where T : System.IComparable
		{
			return Max(Max(Max(v1, v2), Max(v3, v4)), Max(v5, v6));
		}

		/// <summary>
		/// Euclid's algorithm using remainders on absolute values. For (12, 18): v2 = 18 % 12 = 6,
		/// then v1 = 12 % 6 = 0, so it returns 6. MCD(0, 0) returns 0.
		/// </summary>
		public static int MCD(int v1, int v2)
		{
			if (v1 < 0) v1 = -v1;
			if (v2 < 0) v2 = -v2;

			while (v1 != v2 && v1 != 0 && v2 != 0)
			{
				if (v1 > v2)
					v1 %= v2;
				else
					v2 %= v1;
			}

			if (v1 == 0)
				return v2;
			else
				return v1;
		}

		public static long MCD(long v1, long v2)
		{
			if (v1 < 0) v1 = -v1;
			if (v2 < 0) v2 = -v2;

			while (v1 != v2 && v1 != 0 && v2 != 0)
			{
				if (v1 > v2)
					v1 %= v2;
				else
					v2 %= v1;
			}

			if (v1 == 0)
				return v2;
			else
				return v1;
		}

		/// <summary>
		/// Computes v1·v2 / gcd without forming v1·v2 first: for (4, 6), d = 2 and 2·3·2 = 12. When
		/// both arguments are 0, d is 0 and the division throws DivideByZeroException.
		/// </summary>
		public static int MCM(int v1, int v2)
		{
			int d = MCD(v1, v2);
			return (v1 / d) * (v2 / d) * d;
		}

		public static bool IsInteger(this decimal Value)
		{
			return Math.Truncate(Value) == Value;
		}

		public static bool IsInteger(this double Value)
		{
			return Math.Truncate(Value) == Value;
		}

		/// <summary>
		/// Math.Round rounds midpoints to even. The ±0.01 nudge away from zero makes the truncating
		/// cast land on the rounded value: 2.5 → 2 → 2.01 → 2, and -3.7 → -4 → -4.01 → -4.
		/// </summary>
		public static int ToInteger(this double Value)
		{
			return (int)(Math.Round(Value) + (Value < 0 ? -0.01 : 0.01));
		}

		public static int ToInteger(this decimal Value)
		{
			return (int)(Math.Round(Value) + (Value < 0 ? -0.01m : 0.01m));
		}

		public static long ToLong(this double Value)
		{
			return (long)(Math.Round(Value) + (Value < 0 ? -0.01 : 0.01));
		}

		public static long ToLong(this decimal Value)
		{
			return (long)(Math.Round(Value) + (Value < 0 ? -0.01m : 0.01m));
		}

		public static double ToDouble(this decimal value)
		{
			return (double)value;
		}

		public static decimal ToDecimal(this double value)
		{
			return (decimal)value;
		}

		/// <summary>
		/// A value within 1e-8 below an integer floors to that integer: 2.999999999 gives 3.
		/// </summary>
		public static double Floor(this double Value)
		{
			return Math.Floor(Value + 0.00000001);
		}

		/// <summary>
		/// Computed through double, so the result only has double's precision.
		/// </summary>
		public static decimal Floor(this decimal Value)
		{
			return (decimal)Math.Floor((double)Value + 0.00000001);
		}

		/// <summary>
		/// Floor(v − 1e-8) + 1 gives the integer itself for exact or near-exact integers (3.0 → 3)
		/// and rounds up otherwise (3.2 → 4).
		/// </summary>
		public static double Ceil(this double Value)
		{
			return Math.Floor(Value - 0.00000001) + 1.0;
		}

		public static decimal Ceil(this decimal Value)
		{
			return (decimal)(Math.Floor((double)Value - 0.00000001) + 1.0);
		}

		/// <summary>
		/// The result is always non-negative: -1.25 − Floor(-1.25) = -1.25 + 2 = 0.75.
		/// </summary>
		public static double Fractional(this double value)
		{
			return value - Floor(value);
		}

		public static decimal Fractional(this decimal value)
		{
			return value - Floor(value);
		}

		/// <summary>
		/// Non-integers are scaled by 10^6 and truncated, so only six decimals survive. For 0.75:
		/// 750000/1000000 reduces by 250000 to 3/4, while 1/3 stays 333333/1000000.
		/// </summary>
		public static void NumberToFraction(decimal value, out int n, out int d)
		{
			if (value.IsInteger())
			{
				n = (int)value;
				d = 1;
				return;
			}

			long ln = (long)(value * 1000000);
			long ld = 1000000;

			bool b = MathUti.FractionSimplify(ref ln, ref ld);
			n = Convert.ToInt32(ln);
			d = (int)ld;
		}

		/// <summary>
		/// A zero numerator sets d to 1, and d == 1 returns at once. The sign is removed before the
		/// GCD and restored afterwards. The method returns true only when the numerator changed:
		/// -6/8 becomes -3/4.
		/// </summary>
		public static bool FractionSimplify(ref int n, ref int d)
		{
			if (n == 0)
			{
				d = 1;

				return false;
			}

			if (d == 1)
				return false;

			int last_n = n;

			bool neg = n < 0;
			if (neg)
				n = -n;

			int mcd = MathUti.MCD(n, d);

			if (mcd != 1)
			{
				n = n / mcd;
				d = d / mcd;
			}

			if (neg)
				n = -n;

			return last_n != n;
		}

		public static bool FractionSimplify(ref long n, ref long d)
		{
			if (n == 0)
			{
				d = 1;

				return false;
			}

			if (d == 1)
				return false;

			long last_n = n;

			bool neg = n < 0;
			if (neg)
				n = -n;

			long mcd = MathUti.MCD(n, d);

			if (mcd != 1)
			{
				n = n / mcd;
				d = d / mcd;
			}

			if (neg)
				n = -n;

			return last_n != n;
		}

		/// <summary>
		/// Exponentiation by squaring. For 3^5 (binary 101): r = 3 and b = 9, then b = 81, then r =
		/// 3·81 = 243. A base of 0 returns 0 before the e == 0 test, so PowInt(0, 0) is 0.
		/// </summary>
		public static int PowInt(int b, int e)
		{
			if (e < 0)
				throw new Exception("e<0");
			if (b == 0)
				return 0;
			if (e == 0)
				return 1;
			if (e == 1)
				return b;

			int r = 1;
			for (int i = 0; e > 0; i++)
			{
				if ((e & 1) != 0)
					r *= b;

				e >>= 1;
				b *= b;
			}

			return r;
		}

		public static long PowInt(long b, long e)
		{
			if (e < 0)
				throw new Exception("e<0");
			if (b == 0)
				return 0;
			if (e == 0)
				return 1;
			if (e == 1)
				return b;

			long r = 1;
			for (int i = 0; e > 0; i++)
			{
				if ((e & 1) != 0)
					r *= b;

				e >>= 1;
				b *= b;
			}

			return r;
		}

		/// <summary>
		/// Primes found so far, shared by all factorizations; primesCheckedUpTo is the highest
		/// number already tested.
		/// </summary>
		private static List<long> primes = new List<long>();
		static long primesCheckedUpTo = 1;

		/// <summary>
		/// Each new number is trial-divided by the cached primes. Starting from 2 with an empty
		/// list, 2 is the first number added.
		/// </summary>
		private static void ExtendPrimes(long max)
		{
			for (long i = primesCheckedUpTo + 1; i <= max; i++)
			{
				bool isPrime = true;
				for (int j = 0; j < primes.Count && isPrime; j++)
				{
					if (i % primes[j] == 0)
						isPrime = false;
				}
				if (isPrime)
					primes.Add(i);

				primesCheckedUpTo = i;
			}
		}

		/// <summary>
		/// Divides out each cached prime up to √Number, recording (prime, exponent). Any remainder
		/// above 1 is one prime with exponent 1. For 360: (2,3), (3,2), (5,1). For 14: 2 leaves 7,
		/// which is appended. For 1, the list is empty.
		/// </summary>
		public static List<TwoInteger> Factorize(int Number)
		{
			List<TwoInteger> r = new List<TwoInteger>();

			long max = (int)Math.Sqrt(Number);

			ExtendPrimes(max);

			for (int i = 0; i < primes.Count && primes[i] <= max; i++)
			{
				TwoInteger f = null;
				for (int j = (int)primes[i]; Number % j == 0; Number /= j)
				{
					if (f == null)
					{
						f = new TwoInteger();
						f.i1 = j;
						f.i2 = 1;
					}
					else
						f.i2++;
				}

				if (f != null)
					r.Add(f);
			}

			if (Number != 1)
			{
				TwoInteger f = new TwoInteger();
				f.i1 = Number;
				f.i2 = 1;
				r.Add(f);
			}

			return r;
		}

		public static List<TwoLong> Factorize(long Number)
		{
			List<TwoLong> r = new List<TwoLong>();

			long max = (long)Math.Sqrt(Number);

			ExtendPrimes(max);

			for (int i = 0; i < primes.Count && primes[i] <= max; i++)
			{
				TwoLong f = null;
				for (long j = primes[i]; Number % j == 0; Number /= j)
				{
					if (f == null)
					{
						f = new TwoLong();
						f.i1 = j;
						f.i2 = 1;
					}
					else
						f.i2++;
				}

				if (f != null)
					r.Add(f);
			}

			if (Number != 1)
			{
				TwoLong f = new TwoLong();
				f.i1 = Number;
				f.i2 = 1;
				r.Add(f);
			}

			return r;
		}

		/// <summary>
		/// Starts from {1}; for each copy of every prime factor, it multiplies the current list by
		/// that prime and appends the new products. For 12: {1} → {1,2} → {1,2,4} → {1,2,4,3,6,12},
		/// which is unsorted.
		/// </summary>
		public static List<int> GetAllDivisors(int Value)
		{
			List<int> r = new List<int>();

			if (Value < 0)
				Value = -Value;

			List<TwoInteger> f = Factorize(Value);

			r.Add(1);

			foreach (TwoInteger e in f)
			{
				int x = e.i1;

				for (int i = 0; i < e.i2; i++)
				{
					int len = r.Count;
					for (int j = 0; j < len; j++)
					{
						int y = x * r[j];
						if (!r.Contains(y))
							r.Add(y);
					}
				}
			}

			return r;
		}

		public static List<long> GetAllDivisors(long Value)
		{
			List<long> r = new List<long>();

			if (Value < 0)
				Value = -Value;

			List<TwoLong> f = Factorize(Value);

			r.Add(1);

			foreach (TwoLong e in f)
			{
				long x = e.i1;

				for (int i = 0; i < e.i2; i++)
				{
					int len = r.Count;
					for (int j = 0; j < len; j++)
					{
						long y = x * r[j];
						if (!r.Contains(y))
							r.Add(y);
					}
				}
			}

			return r;
		}

		public static bool IsNaN(this double v)
		{
			return double.IsNaN(v);
		}

		/// <summary>
		/// A negative decimals value rounds to a multiple of -decimals, not of a power of ten: 12
		/// with -5 gives 5·Round(2.4) = 10. Null-marked values are returned unchanged.
		/// </summary>
		public static double Round(this double v, int decimals)
		{
			if (Defs.IsNull(v))
				return v;

			if (decimals >= 0)
				return Math.Round(v, decimals);

			return (-decimals) * Math.Round(v / (-decimals), 0);
		}

		public static decimal Round(this decimal v, int decimals)
		{
			if (Defs.IsNull(v))
				return v;

			if (decimals >= 0)
				return Math.Round(v, decimals);

			return (-decimals) * Math.Round(v / (-decimals), 0);
		}

		/// <summary>
		/// Adds 0.5 and then truncates through int: 1.234f with 2 gives (int)123.9 / 100 = 1.23.
		/// </summary>
		public static Single Round(this Single v, int decimals)
		{
			Single n = (Single)Math.Pow(10.0, decimals);
			return ((int)(v * n + 0.5f)) / n;
		}

		/// <summary>
		/// Parses with CultureUti.ciUSA rather than the current culture; exponents and surrounding
		/// whitespace are also rejected.
		/// </summary>
		public static bool TryParseUSA(this string text, out double v)
		{
			// A leading sign and a decimal point are allowed; thousands separators are not.
			return double.TryParse(text, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, CultureUti.ciUSA, out v);
		}

		public static bool TryParseUSA(this string text, out decimal v)
		{
			return decimal.TryParse(text, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, CultureUti.ciUSA, out v);
		}

		/// <summary>
		/// The default tolerance is 1e-8 and the comparison is strict, so exactly 1e-8 is not zero.
		/// </summary>
		public static bool IsZero(this double v)
		{
			return Math.Abs(v) < 0.00000001;
		}

		public static bool IsZero(this double v, double tollerance)
		{
			return Math.Abs(v) < tollerance;
		}

		public static bool IsZero(this float v)
		{
			return Math.Abs(v) < 0.00000001;
		}

		public static bool IsZero(this float v, float tollerance)
		{
			return Math.Abs(v) < tollerance;
		}

		public static bool IsZero(this decimal v)
		{
			return Math.Abs(v) < 0.00000001m;
		}

		public static bool IsZero(this decimal v, decimal tollerance)
		{
			return Math.Abs(v) < tollerance;
		}

		/// <summary>
		/// Absolute difference below 1e-8; the float and decimal overloads compare through double.
		/// </summary>
		public static bool IsEqualTo(this double v1, double v2)
		{
			return Math.Abs(v1 - v2) < 0.00000001;
		}

		public static bool IsEqualTo(this float v1, float v2)
		{
			return IsEqualTo((double)v1, (double)v2);
		}

		public static bool IsEqualTo(this decimal v1, decimal v2)
		{
			return IsEqualTo((double)v1, (double)v2);
		}

		public static object ScaleValue(object value, ScaleAttribute sa, Dictionary<object, double> vScale, bool invert)
		{
			return ScaleValue(value, sa == null ? null : sa.unitType, vScale, invert);
		}

		public static object ScaleValue(object value, IScaleAttribute sa, Dictionary<object, double> vScale, bool invert)
		{
			return ScaleValue(value, sa == null ? null : sa.unitType, vScale, invert);
		}

		/// <summary>
		/// Returns the factor found for unitType, or 1 when there is none.
		/// </summary>
		public static double ScaleValue(object unitType, Dictionary<object, double> vScale)
		{
			var s = FindScale(unitType, vScale);

			if (Defs.IsNull(s))
				return 1;

			return s;
		}

		/// <summary>
		/// A missing factor returns the value unchanged, and invert uses the reciprocal. An int is
		/// rounded by adding 0.5 and truncating: 7 × 2.5 → 18. Null-marked inputs map to
		/// int.MaxValue, NaN or decimal.MaxValue, and other types pass through.
		/// </summary>
		public static object ScaleValue(object value, object unitType, Dictionary<object, double> vScale, bool invert)
		{
			if (value == null)
				return null;

			double s = FindScale(unitType, vScale);

			if (Defs.IsNull(s))
				return value;

			if (invert)
				s = 1 / s;

			if (value is int)
			{
				int x = (int)value;
				value = Defs.IsNull(x) ? int.MaxValue : (int)(x * s + 0.5);
			}
			else if (value is double)
			{
				double x = (double)value;
				value = Defs.IsNull(x) ? double.NaN : x * s;
			}
			else if (value is decimal)
			{
				decimal x = (decimal)value;
				value = Defs.IsNull(x) ? decimal.MaxValue : x * (decimal)s;
			}

			return value;
		}

		public static object ScaleValue(object value, decimal scale, bool invert)
		{
			if (value == null)
				return null;

			decimal s = scale;

			if (invert)
				s = 1.0m / s;

			if (value is int)
			{
				// Both branches of the conditional become decimal, so an int input comes back
				// boxed as decimal.
				value = Defs.IsNull((int)value) ? int.MaxValue : (int)value * s;
			}
			else if (value is double)
			{
				value = Defs.IsNull((double)value) ? double.NaN : (double)((double)value) * (double)s;
			}
			else if (value is decimal)
			{
				value = Defs.IsNull((decimal)value) ? decimal.MaxValue : (decimal)value * s;
			}

			return value;
		}

		/// <summary>
		/// Tries a direct key lookup first. Otherwise an enum becomes its name via
		/// ReflectUti.ToName, and that name or string is matched against each enum key's name or
		/// string key. Any other unitType, or no match, gives the Defs.Null marker.
		/// </summary>
		public static double FindScale(object unitType, Dictionary<object, double> vScale)
		{
			if (vScale == null || unitType == null)
				return (double)Defs.Null;

			if (vScale.ContainsKey(unitType))
				return vScale[unitType];

			// trovo il type nell'inventario dei type

			string tn = unitType as string;
			{
				Enum e = unitType as Enum;
				if (e != null)
				{
					unitType = ReflectUti.ToName(e, true);
					tn = unitType as string;
				}
				else
				{
					string s = unitType as string;
					if (s != null)
					{
						unitType = s;
						tn = unitType as string;
					}
				}
			}

			if (tn != null)
			{
				foreach (var v in vScale.Keys)
				{
					Type t = v.GetType();
					if (t.IsEnum)
					{
						if (ReflectUti.ToName((Enum)v, true) == tn)
							return vScale[v];
					}
					else if (t == typeof(string))
					{
						if ((string)v == tn)
							return vScale[v];
					}
				}
			}

			return (double)Defs.Null;
		}

		public static int ScaleDecimals(int decimals, object unitType, Dictionary<object, double> vScale, bool invert)
		{
			double s = FindScale(unitType, vScale);

			if (Defs.IsNull(s))
				return decimals;

			if (invert)
				s = 1 / s;

			return ScaleDecimals(decimals, s);
		}

		public static int ScaleDecimals(int decimals, decimal scale)
		{
			return ScaleDecimals(decimals, (double)scale);
		}

		/// <summary>
		/// v is one step of the last decimal after scaling, and the method returns how many
		/// decimals show that step, capped at 8. With decimals 0 and scale 0.001, v = 0.001 gives
		/// 3. With decimals 2 and scale 1000, v = 10 gives 0, or -1 when negative decimals are
		/// allowed.
		/// </summary>
		public static int ScaleDecimals(int decimals, double scale, bool canUseNegativeDecimals = false)
		{
			double v = Math.Pow(10.0, -decimals) * scale;

			int d;

			if (v < 0.000000099)
				d = 8;
			else if (v < 0.000000999)
				d = 7;
			else if (v < 0.000009999)
				d = 6;
			else if (v < 0.000099999)
				d = 5;
			else if (v < 0.000999999)
				d = 4;
			else if (v < 0.009999999)
				d = 3;
			else if (v < 0.099999999)
				d = 2;
			else if (v < 0.999999999)
				d = 1;
			else if (canUseNegativeDecimals && v > 99999.999999999)
				d = -5;
			else if (canUseNegativeDecimals && v > 9999.999999999)
				d = -4;
			else if (canUseNegativeDecimals && v > 999.999999999)
				d = -3;
			else if (canUseNegativeDecimals && v > 99.999999999)
				d = -2;
			else if (canUseNegativeDecimals && v > 9.999999999)
				d = -1;
			else
				d = 0;

			return d;
		}

		/// <summary>
		/// Bounds are inclusive with 1e-8 slack; a null-marked bound is ignored, and a null-marked
		/// v is outside.
		/// </summary>
		public static bool IsInside(this double v, double min, double max)
		{
			if (Defs.IsNull(v))
				return false;
			if (!Defs.IsNull(min) && v < min - 0.00000001)
				return false;
			if (!Defs.IsNull(max) && v > max + 0.00000001)
				return false;

			return true;
		}

		/// <summary>
		/// Inverse-distance weighted mean: a distance ≤ 1e-8 gets weight 1e10 and dominates. For
		/// (1, 10) and (3, 20): (10 + 20/3) / (4/3) = 12.5. An empty list gives 0/0, which is NaN.
		/// </summary>
		public static double Interpolate(List<(double d, double v)> values)
		{
			List<(double d, double v)> e = new List<(double d, double v)>();

			foreach (var (d, v) in values)
				e.Add((d > 0.00000001 ? 1 / d : 10000000000, v));

			double t = e.Sum(x => x.d);

			double result = 0;
			foreach (var x in e)
			{
				result += x.d * x.v;
			}

			result /= t;

			return result;
		}

		public static int CeilingInt(double value)
		{
			return (int)Math.Ceiling(value);
		}

		public static int FloorInt(double value)
		{
			return (int)Math.Floor(value);
		}

		/// <summary>
		/// Number of decimals that shows `significant` digits: 123.45 gives -2 + 3 - 1 = 0, and
		/// 0.01234 gives 2 + 2 = 4, displayed as 0.0123.
		/// </summary>
		public static int SignificantFigures(this double value, int significant = 3)
		{
			return -(int)Math.Floor(Math.Log10(Math.Abs(value))) + significant - 1;
		}
	}
}
