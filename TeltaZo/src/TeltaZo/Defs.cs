using System;
using System.Drawing;

namespace TeltaZo
{
    /// <summary>
    /// Null markers for value types: int and long take MaxValue, double and float NaN, decimal
    /// MaxValue (as ReflectUti.SetNull and ConvertTo write them), DateTime and TimeSpan MinValue,
    /// Color Empty.
    /// </summary>
    public static class Defs
    {
        /// <summary>
        /// A real int.MaxValue cannot be told apart from null; the same holds for long.MaxValue and
        /// decimal.MaxValue.
        /// </summary>
        public const int NullI = int.MaxValue;
        public static readonly DateTime NullDateTime = DateTime.MinValue;
        public static readonly TimeSpan NullTimeSpan = TimeSpan.MinValue;
        public static readonly TNull Null = new TNull();

        // User columns DataInterfaceBase fills in by itself, in the order SqlUti.Insert fills the same columns.
        public const string FieldCreateUser = "Go_IdOperatoreInserimento";
        public const string FieldCreateCount = "Go_IdOperatoreVariazione";
        public const string FieldModifyUser = "Go_IdOperatoreAutorizzativo";
        public const string FieldModifyCount = "Go_IdOperatoreCancellativo";

        // Field delimiters and token separator of ExpressionEvaluation's printed form.
        public const string BeginField = "[";
        public const string EndField = "]";
        public const string Separator = " ";

        public static bool IsNull(int v) { return v == NullI; }
        public static bool IsNull(long v) { return v == long.MaxValue; }
        /// <summary>
        /// NaN never equals itself, so the test must use IsNaN; v == double.NaN would always be
        /// false.
        /// </summary>
        public static bool IsNull(double v) { return double.IsNaN(v); }
        public static bool IsNull(float v) { return float.IsNaN(v); }
        public static bool IsNull(decimal v) { return v == decimal.MaxValue; }
        public static bool IsNull(DateTime v) { return v == NullDateTime; }
        public static bool IsNull(TimeSpan v) { return v == NullTimeSpan; }
        /// <summary>
        /// IsEmpty holds only for Color.Empty. A transparent or black color built with FromArgb
        /// does not count as null.
        /// </summary>
        public static bool IsNull(Color v) { return v.IsEmpty; }

        /// <summary>
        /// The one null value: it converts to the null marker of each type.
        /// </summary>
        public sealed class TNull : IConvertible
        {
            /// <summary>
            /// Only code in this assembly can build another TNull; outside it, Defs.Null is the
            /// only instance.
            /// </summary>
            internal TNull() { }

            public int Int => NullI;
            public Color Color => Color.Empty;

            /// <summary>
            /// Only the conversion to double is implicit; every other marker needs an explicit
            /// cast.
            /// </summary>
            public static implicit operator double(TNull n) { return double.NaN; }
            public static explicit operator int(TNull n) { return NullI; }
            public static explicit operator long(TNull n) { return long.MaxValue; }
            public static explicit operator float(TNull n) { return float.NaN; }
            public static explicit operator decimal(TNull n) { return decimal.MaxValue; }
            public static explicit operator DateTime(TNull n) { return NullDateTime; }
            public static explicit operator TimeSpan(TNull n) { return NullTimeSpan; }
            public static explicit operator Color(TNull n) { return Color.Empty; }

            /// <summary>
            /// Convert.ChangeType picks the ToXxx method by target type, so
            /// Convert.ChangeType(Defs.Null, typeof(int)) gives int.MaxValue.
            /// </summary>
            public TypeCode GetTypeCode() { return TypeCode.Object; }
            public int ToInt32(IFormatProvider provider) { return NullI; }
            public long ToInt64(IFormatProvider provider) { return long.MaxValue; }
            public double ToDouble(IFormatProvider provider) { return double.NaN; }
            public float ToSingle(IFormatProvider provider) { return float.NaN; }
            public decimal ToDecimal(IFormatProvider provider) { return decimal.MaxValue; }
            public DateTime ToDateTime(IFormatProvider provider) { return NullDateTime; }
            /// <summary>
            /// Convert.ToString of Defs.Null gives null, not text.
            /// </summary>
            public string ToString(IFormatProvider provider) { return null; }
            /// <summary>
            /// Other targets get whatever ConvertTo makes of null: the marker for the value types
            /// it knows, and null for Nullable and reference types.
            /// </summary>
            public object ToType(Type conversionType, IFormatProvider provider) { return ReflectUti.ConvertTo(null, conversionType); }
            /// <summary>
            /// Types without a null marker cannot hold the null value, so these conversions throw.
            /// </summary>
            public bool ToBoolean(IFormatProvider provider) { throw new InvalidCastException(); }
            public byte ToByte(IFormatProvider provider) { throw new InvalidCastException(); }
            public char ToChar(IFormatProvider provider) { throw new InvalidCastException(); }
            public short ToInt16(IFormatProvider provider) { throw new InvalidCastException(); }
            public sbyte ToSByte(IFormatProvider provider) { throw new InvalidCastException(); }
            public ushort ToUInt16(IFormatProvider provider) { throw new InvalidCastException(); }
            public uint ToUInt32(IFormatProvider provider) { throw new InvalidCastException(); }
            public ulong ToUInt64(IFormatProvider provider) { throw new InvalidCastException(); }
        }
    }
}
