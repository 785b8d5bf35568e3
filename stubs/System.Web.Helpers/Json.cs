// Stands in for System.Web.Helpers.Json, DynamicJsonObject and DynamicJsonArray (ASP.NET Web Pages),
// which cannot be restored here; parsing and writing are handed on to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Web.Helpers
{
    public static class Json
    {
        /// <summary>
        /// Objects become DynamicJsonObject, arrays DynamicJsonArray, numbers int, long or decimal.
        /// </summary>
        public static dynamic Decode(string value)
        {
            return Wrap(JToken.Parse(value));
        }

        public static string Encode(object value)
        {
            return JsonConvert.SerializeObject(Unwrap(value));
        }

        static object Wrap(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in (JObject)token)
                        d[p.Key] = Wrap(p.Value);
                    return new DynamicJsonObject(d);
                case JTokenType.Array:
                    return new DynamicJsonArray(token.Select(Wrap).ToArray());
                case JTokenType.Integer:
                    long l = token.Value<long>();
                    return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
                case JTokenType.Float:
                    return token.Value<decimal>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    // Newtonsoft reads date-like strings as dates by default, so they come back as
                    // DateTime, where ASP.NET's Json.Decode keeps them as strings.
                    return ((JValue)token).Value;
            }
        }

        static object Unwrap(object value)
        {
            if (value is DynamicJsonObject o)
                return Unwrap(o._dictionary);
            if (value is DynamicJsonArray a)
                return a._arrayValues.Select(Unwrap).ToList();
            if (value is IDictionary<string, object> d)
                return d.ToDictionary(p => p.Key, p => Unwrap(p.Value));
            if (value is IList l)
                return l.Cast<object>().Select(Unwrap).ToList();
            return value;
        }
    }

    public class DynamicJsonObject : DynamicObject
    {
        // The serializers read this field by reflection.
        internal readonly IDictionary<string, object> _dictionary;

        public DynamicJsonObject(IDictionary<string, object> values)
        {
            _dictionary = values;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _dictionary.Keys;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            _dictionary.TryGetValue(binder.Name, out result);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            _dictionary[binder.Name] = value;
            return true;
        }
    }

    public class DynamicJsonArray : DynamicObject, IEnumerable<object>
    {
        internal readonly object[] _arrayValues;

        public DynamicJsonArray(object[] arrayValues)
        {
            _arrayValues = arrayValues;
        }

        public int Length => _arrayValues.Length;

        public object this[int index]
        {
            get { return _arrayValues[index]; }
            set { _arrayValues[index] = value; }
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = _arrayValues[(int)indexes[0]];
            return true;
        }

        public IEnumerator<object> GetEnumerator()
        {
            return ((IEnumerable<object>)_arrayValues).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _arrayValues.GetEnumerator();
        }
    }
}
