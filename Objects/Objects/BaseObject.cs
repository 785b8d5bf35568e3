using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

namespace Objects
{
    /// <summary>
    /// Root of the model objects: deep copies of model data.
    /// </summary>
    public class BaseObject
    {
        /// <summary>
        /// Deep copy of an object graph: value types and strings are copied as they are, arrays,
        /// lists and dictionaries are rebuilt, other objects are copied field by field. Delegates
        /// (event subscribers) are not carried over.
        /// </summary>
        public static object CopyFrom(object source)
        {
            // The table compares keys by reference, so an object reached twice is copied once and
            // cycles end. A type's overridden Equals cannot merge two distinct objects.
            return Copy(source, new Hashtable(new ReferenceComparer()));
        }

        static object Copy(object source, Hashtable done)
        {
            if (source == null)
                return null;
            Type type = source.GetType();
            // These leaf types are returned without copying. Type instances therefore stay shared
            // with the source.
            if (type.IsPrimitive || type.IsEnum || source is string || source is decimal || source is DateTime || source is Type)
                return source;
            // Delegate fields become null in the copy, so the copy has no event subscribers.
            if (source is Delegate)
                return null;
            if (done.ContainsKey(source))
                return done[source];
            if (type.IsArray)
            {
                Array array = (Array)source;
                // Clone gives a shallow copy with the source's bounds. It is registered before its
                // elements are copied, so an array that contains itself resolves to the copy.
                Array copy = (Array)array.Clone();
                done[source] = copy;
                Type elementType = type.GetElementType();
                // Primitive, enum and string elements are already final after Clone. Only other
                // element types are copied one by one.
                if (!elementType.IsPrimitive && !elementType.IsEnum && elementType != typeof(string))
                {
                    int[] index = new int[array.Rank];
                    CopyArray(array, copy, 0, index, done);
                }
                return copy;
            }
            // GetUninitializedObject runs no constructor or field initializer; every field comes
            // from the source. Boxed value types are never registered, so each occurrence gets its
            // own copy.
            object result = type.IsValueType ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
            if (!type.IsValueType)
                done[source] = result;
            // DeclaredOnly on each level of the base chain also reaches the private fields of base
            // classes.
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    fi.SetValue(result, Copy(fi.GetValue(source), done));
                }
            }
            return result;
        }

        static void CopyArray(Array source, Array copy, int dim, int[] index, Hashtable done)
        {
            // Bounds are read for each dimension, so arrays that do not start at zero are walked
            // correctly.
            for (int i = source.GetLowerBound(dim); i <= source.GetUpperBound(dim); i++)
            {
                index[dim] = i;
                if (dim < source.Rank - 1)
                    CopyArray(source, copy, dim + 1, index, done);
                else
                    copy.SetValue(Copy(source.GetValue(index), done), index);
            }
        }

        class ReferenceComparer : IEqualityComparer
        {
            /// <summary>
            /// `new` hides the static object.Equals(object, object). Equality here is reference
            /// identity only.
            /// </summary>
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
