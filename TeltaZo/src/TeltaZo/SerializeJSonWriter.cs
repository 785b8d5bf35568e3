/*
 * Builds JSON text from an object graph by filling a tree of ExpandoObject nodes and encoding the
 * root with System.Web.Helpers.Json. Write picks a path by the value's kind: ISerializable objects
 * get this writer passed to their own Write, named lists become arrays of per-element objects,
 * plain attribute values are stored as text, and other objects go through WriteMembers, which
 * passes the writer to Serializer.WriteAttributes and Serializer.WriteChildren. The result field
 * is the shared current node: a named nested write saves it, stores a fresh node under the name,
 * fills that node and restores the parent, so nested calls must finish in order. WriteToString is
 * the entry point.
 */
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Text;
using System.Web.Helpers;

namespace TeltaZo
{
    #region main class
    public class SerializeJSonWriter : ISerializerWriter, System.IDisposable
    {
        #region fields

        /// <summary>
        /// Current node being filled, used through its IDictionary&lt;string, object&gt; view; a
        /// named nested write replaces it and then restores it.
        /// </summary>
        dynamic result = new ExpandoObject();
        /// <summary>
        /// Set only by WriteToString and exposed through fullSave.
        /// </summary>
        internal bool onlyFull = false;

        SerializeAttribute saCurrentValue;
        public SerializeAttribute saCurrent
        {
            get => saCurrentValue;
            set => saCurrentValue = value;
        }

        #endregion

        public bool fullSave => onlyFull;

        /// <summary>
        /// Private, so instances are created only inside this class, by WriteToString.
        /// </summary>
        SerializeJSonWriter()
        {
        }

        public void Dispose()
        {
            result = null;
        }

        public override string ToString()
        {
            // Wrapping the root expando makes Json.Encode emit its members as one JSON object.
            return Json.Encode(new DynamicJsonObject(result));
        }

        /// <summary>
        /// Reversed argument order used by WriteMembers; saveType stays false.
        /// </summary>
        public void Write(object o, string Name)
        {
            Write(Name, o);
        }

        public void Write(string Name, object o, bool saveType = false)
        {
            // A null value produces no key at all.
            if (o == null)
                return;

            // Taken before any swap, so a named child is stored in the parent node.
            var dict = result as IDictionary<string, object>;
            ISerializable ser = o as ISerializable;
            if (ser != null)
            {
                // When StringUti.IsNull(Name) holds, no child node is made and the object's
                // members merge into the current node; WriteToString writes the root this way.
                var tmp = result;

                if (!StringUti.IsNull(Name))
                {
                    result = new ExpandoObject();
                    dict[Name] = result;
                }

                // The type tag is stored as an attribute, named by the _type resource, inside the
                // object's own node.
                if (saveType)
                {
                    var typeName = ReflectUti.FriendlyName(o.GetType(), true);
                    if (typeName != null)
                    {
                        bool b = WriteAttribute(null, Properties.Resources._type, typeName, null);
                    }
                }

                // output object - recursive
                ser.Write(this);

                // Restores the parent so later siblings are written beside this object, not inside
                // it.
                if (!StringUti.IsNull(Name))
                    result = tmp;
            }
            else if (o is IList && !StringUti.IsNull(Name))
            {
                // parse List
                IList array = (IList)o;

                // An empty list leaves no key. A list with no name skips this branch and is
                // handled by the later branches.
                if (array.Count == 0)
                    return;

                var tmp = result;

                var arrayData = new List<DynamicJsonObject>();

                // A type tag is written only when an element's type differs from the last tagged
                // one. For elements A, A, B, the first A and the B are tagged, and the second A is
                // not. Null elements are skipped without resetting this, so A, null, A tags only
                // the first A.
                string GroupName = null;
                foreach (var e in array)
                {
                    if (e != null)
                    {
                        // Each element gets its own fresh node as the current node, so
                        // WriteAttribute and WriteMembers fill that element.
                        result = new ExpandoObject();
                        var typeName = ReflectUti.FriendlyName(e.GetType(), true);
                        if (!StringUti.IsNull(typeName))
                        {
                            if (GroupName != typeName)
                            {
                                bool b = WriteAttribute(null, Properties.Resources._type, typeName, null);
                                GroupName = typeName;
                            }
                        }

                        WriteMembers(e);

                        arrayData.Add(new DynamicJsonObject(result));
                    }
                }

                // The parent must be restored before the array is stored, or the array would land
                // in the last element's node.
                result = tmp;

                dict[Name] = arrayData;

                return;
            }
            else if (Serializer.IsAttribute(o.GetType()))
            {
                // The value is stored as its ToString text.
                if (o != null)
                    dict[Name] = o.ToString();
            }
            else
            {
                var tmp = result;

                if (!StringUti.IsNull(Name))
                {
                    result = new ExpandoObject();
                    dict[Name] = result;
                }

                if (saveType)
                {
                    var typeName = ReflectUti.FriendlyName(o.GetType(), true);
                    if (typeName != null)
                    {
                        bool b = WriteAttribute(null, Properties.Resources._type, typeName, null);
                    }
                }

                WriteMembers(o);

                if (!StringUti.IsNull(Name))
                    result = tmp;
            }
        }

        private void WriteList(IList array)
        {
        }

        private void WriteMembers(object o)
        {
            // Each dictionary entry becomes a member named by its key.
            var d = o as IDictionary;
            if (d != null)
            {
                foreach (DictionaryEntry c in d)
                {
                    var s = c.Key as string;
                    if (s != null)
                        Write(c.Value, s);
                    else
                    {
                        // Integer keys become names through the Properties.Resources._index format; keys that
                        // are neither string, int nor enum are ignored.
                        if( c.Key is int indx)
                            Write(c.Value, string.Format(Properties.Resources._index, indx));
                        else
                        {
                            var e = c.Key as System.Enum;
                            if (e != null)
                                Write(c.Value, ReflectUti.ToName(e, true));
                        }
                    }
                }
            }
            else
            {
                // Lists are handed to WriteList and return before the Serializer calls below.
                var l = o as IList;
                if (l != null)
                {
                    WriteList(l);
                    return;
                }
            }

            // Dictionaries and other objects then get their attributes and children written into
            // the current node by passing this writer.
            Serializer.WriteAttributes(this, o, null);
            Serializer.WriteChildren(this, o);
        }

        /// <summary>
        /// Stores one simple value under name in the current node, converting it by exact runtime
        /// type. It throws on a null name or value and on an unsupported type. It returns false
        /// only for an enum value with no name.
        /// </summary>
        public bool WriteAttribute(MemberInfo mi, string name, object value, SerializeAttribute attr)
        {
            if (name == null || value == null)
                throw new System.Exception(Properties.Resources.COULD_NOT_SERIALIZED_NULL + name + Properties.Resources.ATTRIBUTE_STR);

            var dict = result as IDictionary<string, object>;

            var t = value.GetType();
            if (t == typeof(string))
                dict[name] = value;
            else if (t == typeof(int))
            {
                // Values equal to Defs.Null are treated as absent and omitted.
                if ((int)value != (int)Defs.Null)
                    dict[name] = value;
            }
            else if (t == typeof(double))
            {
                double v = (double)value;
                // Rounding comes before the Defs.Null check, so a value that rounds to it is
                // omitted.
                if (attr != null)
                {
                    if (attr.decimals != null)
                        v = MathUti.Round(v, attr.decimals.Value);
                }

                if (v != (double)Defs.Null)
                    dict[name] = v;
            }
            else if (t == typeof(decimal))
            {
                decimal v = (decimal)value;
                if (attr != null)
                {
                    if (attr.decimals != null)
                        v = MathUti.Round(v, attr.decimals.Value);
                }

                if (v != (decimal)Defs.Null)
                    dict[name] = v;
            }
            else if (t == typeof(bool))
                dict[name] = value;
            else if (t == typeof(long))
                dict[name] = value;
            else if (t == typeof(System.DateTime))
            {
                var d = (System.DateTime)value;
                // ToUniversalTime treats a DateTime with Unspecified kind as local time, then it
                // is formatted with the _date_time_format resource.
                d = d.ToUniversalTime();
                dict[name] = d.ToString(Properties.Resources._date_time_format);
            }
            else if (t == typeof(System.Drawing.Color))
                dict[name] = ColorUti.ToHtml((System.Drawing.Color)value);
            else if (t == typeof(long))
                dict[name] = value;        // без преобразования!!!
            else if (t.IsEnum)
            {
                // If the enum value yields no name, nothing is stored and false is returned.
                var s = ReflectUti.EnumToName(value, false, false);
                if (StringUti.IsNull(s))
                    return false;
                dict[name] = s;
            }
            else
            {
                // Remaining types must supply their own value through ISerializableAsValue.
                // Otherwise the member must carry a SerializeAttribute with nativeSerializer set,
                // or an exception is thrown.
                var iser = value as ISerializableAsValue;
                if (iser != null)
                    dict[name] = iser.SerializableValue;
                else
                    if (mi != null && ReflectUti.HasAttribute<SerializeAttribute>(mi) && ReflectUti.Attribute<SerializeAttribute>(mi).nativeSerializer)
                    dict[name] = ReflectUti.Serialize(value);
                else
                    throw new System.Exception(Properties.Resources.COULD_NOT_SERIALIZED_NULL + name + Properties.Resources.NOT_K_STRING);
            }
            return true;
        }

        public bool WriteAttribute(string name, object data)
        {
            return true;
        }

        /// <summary>
        /// A JSON node has no text of its own, as SerializeJSonReader.ReadContent says.
        /// </summary>
        public void WriteContent(string content)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Stores content as a string member, overwriting any earlier value under the same key.
        /// </summary>
        public void WriteContent(string name, string content)
        {
            (result as IDictionary<string, object>)[name] = content;
        }

        /// <summary>
        /// </summary>
        /// <param name="onlyFull">если m.b. нативная сериалиация, то не делать ее</param>
        static public string WriteToString(object o, bool saveType = false, bool onlyFull = false)
        {
            // A null result lets the list branch write the literal null for that element.
            if (o == null)
                return null;

            IList array = o as IList;
            if (array != null)
            {
                // Lists are assembled by hand from the _ARRAY, _COMMA and _ARRAY2 resources, with
                // each element encoded by a recursive call, so nested lists work. For a list
                // holding an object and then null, the output is _ARRAY, the object's JSON,
                // _COMMA, null, then _ARRAY2.
                var sb = new StringBuilder();

                sb.Append(Properties.Resources._ARRAY);

                bool first = true;
                foreach (var e in array)
                {
                    if (!first)
                        sb.Append(Properties.Resources._COMMA);
                    // Null elements are written as the JSON literal null.
                    sb.Append(SerializeJSonWriter.WriteToString(e, saveType, onlyFull) ?? "null");
                    first = false;
                }

                sb.Append(Properties.Resources._ARRAY2);

                return sb.ToString();
            }
            else if (Serializer.IsAttribute(o.GetType()))
                // A plain value has no member name to go under, so it is the JSON value itself.
                return Json.Encode(o);
            else
            {
                // Objects get a fresh writer and are written with a null name, so their members
                // fill the root node. The string is built before the using block disposes the
                // writer.
                using (var wr = new SerializeJSonWriter())
                {
                    wr.onlyFull = onlyFull;
                    wr.Write(null, o, saveType);

                    return wr.ToString();
                }
            }
        }

        /// <summary>
        /// Escapes the characters in the switch for use inside a JSON string literal, without
        /// adding surrounding quotes. Null or empty input gives an empty string. For a, a double
        /// quote and b followed by a newline, the output is a, backslash, quote, b, then backslash
        /// and n.
        /// </summary>
        static public string EscapeString(string s)
        {
            if (StringUti.IsNull(s))
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            foreach (var c in s)
            {
                string esc = null;
                switch (c)
                {
                    case '\t':
                        esc = @"\t";
                        break;

                    case '\n':
                        esc = @"\n";
                        break;

                    case '\r':
                        esc = @"\r";
                        break;

                    case '\f':
                        esc = @"\f";
                        break;

                    case '\b':
                        esc = @"\b";
                        break;

                    case '"':
                        esc = "\\\"";
                        break;

                    // The single quote needs no escaping in JSON and is written as is.
                    case '\'':
                        esc = "'";
                        break;

                    case '\\':
                        esc = @"\\";
                        break;
                }

                // Characters not listed in the switch pass through unchanged, including any other
                // control characters.
                if (esc == null)
                    sb.Append(c);
                else
                    sb.Append(esc);
            }

            return sb.ToString();
        }
    }
    #endregion
}
