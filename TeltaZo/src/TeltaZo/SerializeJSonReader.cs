/*
 * Maps JSON text onto .NET objects by walking the dynamic tree that Json.Decode builds. The
 * private constructor decodes the text once, and _currentObject then acts as a cursor over that
 * tree. Read, ReadCollection and ReadDictionary move the cursor to a child node, read it, and put
 * it back. Each object is created by reflection, and a type-name entry in the node can replace the
 * requested type. The object then either reads itself through ISerializable or is filled by
 * ReadObject and the Serializer helpers, with before-read and after-read hooks around that step.
 * The static helpers wrap all of this, and ReadListFromString also splits a top-level array into
 * object texts by hand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Web.Helpers;
using System.Xml;
using System.Reflection;
using BelleLio;

namespace TeltaZo
{
    public class SerializeJSonReader : ISerializerReader, IDisposable
    {
        /// <summary>
        /// Root of the decoded tree, kept so the cursor can start from it.
        /// </summary>
        object _rootObject;
        /// <summary>
        /// Cursor on the node now being read; each navigating method saves it, moves it to a child
        /// and restores it before returning, so nested reads see their own node and the caller's
        /// position survives.
        /// </summary>
        object _currentObject;

        SerializeAttribute _saCurrent;

        /// <summary>
        /// Private, so instances come only from the static ReadFromString helpers; the text is
        /// decoded once and the cursor starts at the root.
        /// </summary>
        SerializeJSonReader(string JSon)
        {
            _rootObject = Json.Decode(JSon);
            _currentObject = _rootObject;
        }

        /// <summary>
        /// Drops both tree references; the reader is not usable after this.
        /// </summary>
        public void Dispose()
        {
            _rootObject = null;
            _currentObject = null;
        }

        /// <summary>
        /// Holds a SerializeAttribute for callers; no method in this class reads it.
        /// </summary>
        public SerializeAttribute saCurrent
        { 
            get
            {
                return _saCurrent;
            }

            set
            {
                _saCurrent = value;
            }
        }

        /// <summary>
        /// Builds the instance for the ISerializableAsValue path: a null type gives null, and
        /// string gives an empty string because string has no parameterless constructor to call
        /// through reflection.
        /// </summary>
        object ReadNewObjectFromType(Type type)
        {
            if (type == null)
            {
                return null;
            }
            else if (type == typeof(string))
            {
                return "";
            }
            else 
            {
                return ReflectUti.Create(type);
            }
        }

        /// <summary>
        /// Looks up a named child of a node. A null name returns the node itself, which is how
        /// Read(null, ...) reads the current node in place. A plain dictionary is searched by key.
        /// Any other object is searched first for a field with that name, then for a non-public
        /// _dictionary field holding the members. A missing name gives null, and p must not be null
        /// when a name is given.
        /// </summary>
        static object FindValue(object p, string nextName)
        {
            if (nextName == null) return p;
            if (p is Dictionary<string, object>)
            {
                var d = (Dictionary<string, object>)p;
                if (d.ContainsKey(nextName))
                {
                    return d[nextName];
                }

                return null;
            }

            // The field search covers public and non-public instance fields across the hierarchy.
            MemberInfo mi = ReflectUti.FindField(p.GetType(), nextName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            if (mi == null)
            {
                // Fallback for decoded JSON objects whose members are stored in a private
                // dictionary rather than as fields.
                mi = p.GetType().GetField("_dictionary", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

                if (mi != null)
                {
                    IDictionary<string, object> dic = (IDictionary<string, object>)ReflectUti.GetValue(mi, p);
                    if (dic.ContainsKey(nextName)) return dic[nextName];
                }

                return null;
            }

            object v = ReflectUti.GetValue(mi, p);
            if (v == null) return null;

            return v;
        }

        /// <summary>
        /// Turns a child value into the text form that ReadAttribute parses back, so each branch
        /// here pairs with a parse there. For example, a DateTime becomes a UTC XML date string
        /// that XmlConvert.ToDateTime reads with the same mode. A missing value gives null, and
        /// anything else uses ToString.
        /// </summary>
        static string ReadString(object p, string name)
        {
            object o = FindValue(p, name);
            if (o == null) return null;

            if (o is double)
            {
                var d = (double)o;
                return CultureUti.ToStringUSA(d);
            }
            else if (o is decimal)
            {
                var d = (decimal)o;
                return CultureUti.ToStringUSA(d);
            }
            else if (o is Color)
            {
                var c = (Color)o;
                return ColorUti.ToHtml(c);
            }
            else if (o is DateTime)
            {
                var d = (DateTime)o;
                return XmlConvert.ToString(d, XmlDateTimeSerializationMode.Utc);
            }
            else if (o is TimeSpan)
            {
                var t = (TimeSpan)o;
                return XmlConvert.ToString(t);
            }

            return o.ToString();
        }

        /// <summary>
        /// Reads the child called Name, or the current node when Name is null, as a new object. If
        /// the node has a type-name entry, that type replaces the requested one, so derived types
        /// round-trip. A missing node or an unresolved type gives null. The cursor is restored only
        /// when it was moved.
        /// </summary>
        public object Read(string Name, Type type)
        {
            object ret = null;
            object oldo = _currentObject;

            if (Name != null) _currentObject = FindValue(_currentObject, Name);
            if (_currentObject != null)
            {
                if (ReadString(_currentObject, Serializer.TypeOfName) != null)
                {
                    type = ReflectUti.FindType(ReadString(_currentObject, Serializer.TypeOfName));
                }

                if (type != null)
                {
                    ret = AddToCollection(type);
                }
            }

            if (Name != null) _currentObject = oldo;
            return ret;
        }

        /// <summary>
        /// Creates and fills one object from the current node in a fixed order: create it, call
        /// OnBeforeRead, read it, raise the Serializer after-load event, then call OnAfterRead. The
        /// cursor must already point at the object's node.
        /// </summary>
        object AddToCollection(Type type)
        {
            // prima di tutto dobbiamo creare un istanza del tipo indicato
            object o = ReflectUti.Create(type);

            // se il tipo implementa ISerializeBeforeRead possiamo chiamare il relativo
            // evento
            ISerializeBeforeRead sbi = o as ISerializeBeforeRead;
            if (o is ISerializeBeforeRead)
            {
                sbi.OnBeforeRead();
            }

            // An ISerializable reads its own members by calling back into this reader, which is
            // still positioned on its node.
            if (o is ISerializable)
            {
                // se il tipo è gia ISerializable ci pensa lui a leggere i suoi campi ed il suo stato
                // chiamando il metodo Read di questa interfaccia
                ((ISerializable)o).Read(this);
            }
            else
            {
                // altrimenti si leggono le proprietà dell'oggetto
                ReadObject(o);
            }

            // controllo se serve chiamare un evento custom
            Serializer.RaiseAfterLoad(this, o);

            ISerializeAfterRead sai = o as ISerializeAfterRead;
            if (o is ISerializeAfterRead)
            {
                sai.OnAfterRead();
            }

            return o;
        }

        /// <summary>
        /// Both overloads delegate by child name, so a child definition only needs its Name to be
        /// found again through FindValue.
        /// </summary>
        public object ReadChild(SerializableChildDef cd, Type type)
        {
            return Read(cd.Name, type);
        }

        public void ReadChild(SerializableChildDef cd, object o)
        {
            Read(cd.Name, o);
        }

        /// <summary>
        /// Lists the child nodes of the current node by reflecting over its fields. Only
        /// non-attribute, non-null entries are returned, so scalar values are left to
        /// AttributeNames and ReadAttribute. The cursor is moved while items are handed out and
        /// restored only after the loop finishes, so callers must enumerate to the end to get their
        /// original position back.
        /// </summary>
        public IEnumerable<SerializableChildDef> Children
        {
            get
            {
                // a tutti i campi di tipo Dictionary<string,object> vedi se ci sono
                // dei nomi elementi corrispondenti
                // se ci sono legali e ritorna i nomi
                object oldo = _currentObject;
                // Only the node's own instance fields are searched here, without FlattenHierarchy.
                FieldInfo[] fis = _currentObject.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (FieldInfo fi in fis)
                {
                    if (fi.Name == "_dictionary")
                    {
                        object o = fi.GetValue(_currentObject);
                        Dictionary<string,object> d = o as Dictionary<string,object>;
                        if (d != null)
                        {
                            // The cursor moves to the member dictionary itself, so a later
                            // ReadChild with an entry key finds it through FindValue's dictionary
                            // branch.
                            _currentObject = fi.GetValue(oldo);

                            foreach (var p in d)
                            {
                                if (p.Value == null) continue;
                                // Values that Serializer treats as attributes are scalars and are
                                // not reported as children.
                                if (Serializer.IsAttribute(p.Value.GetType())) continue;
                                
                                NodeService nn = new NodeService();
                                nn.Reader = this;

                                nn.Name = p.Key;
                                yield return nn;
                            }
                        }
                    }
                    else if (fi.FieldType == typeof(DynamicJsonObject) || fi.FieldType == typeof(DynamicJsonArray))
                    {
                        NodeService nn = new NodeService();
                        nn.Reader = this;

                        nn.Name = fi.Name;
                        // Nested decoded objects or arrays held directly in fields are reported by
                        // field name, with the cursor set to that field's value.
                        _currentObject = fi.GetValue(oldo);
                        yield return nn;
                    }
                }

                _currentObject = oldo;
            }
        }

        /// <summary>
        /// Reads a child whose type comes only from its type-name entry; without that entry, or
        /// with a name that does not resolve, it returns null and leaves the cursor unchanged.
        /// </summary>
        public object Read(string Name)
        {
            object oldCurrentObject = _currentObject;
            _currentObject = FindValue(_currentObject, Name);
            if (_currentObject == null)
            {
                _currentObject = oldCurrentObject;
                return null;
            }

            string typeName = ReadString(_currentObject, Serializer.TypeOfName);
            if (StringUti.IsNull(typeName))
            {
                _currentObject = oldCurrentObject;
                return null;
            }

            Type type = ReflectUti.FindType(typeName);
            if (type == null)
            {
                _currentObject = oldCurrentObject;
                return null;
            }

            // The object is created here, but Read(Name, o) below finds the child again from the
            // restored cursor and fills it, so the cursor must be put back first.
            object o = ReflectUti.Create(type);

            // un oggetto è serializzato all'interno di un elemento figlio
            _currentObject = oldCurrentObject;
            Read(Name, o);

            // controllo se serve chiamare un evento custom
            Serializer.RaiseAfterLoad(this, o);

            _currentObject = oldCurrentObject;
            return o;
        }

        /// <summary>
        /// Fills an existing object from the child called Name, or from the current node when Name
        /// is null. A null object or a missing node leaves everything untouched. Unlike
        /// AddToCollection, no Serializer after-load event is raised here; Read(string) raises it
        /// itself afterwards.
        /// </summary>
        public void Read(string Name, object o)
        {
            if (o == null) return;
            // se è null non verrà serializzato

            // un oggetto è serializzato all'interno di un elemento figlio
            object oldCurrentObject = _currentObject;
            _currentObject = FindValue(_currentObject, Name);
            if (_currentObject == null)
            {
                _currentObject = oldCurrentObject;
                return;
            }

            // se il tipo implementa ISerializeBeforeRead possiamo chiamare il relativo
            // evento
            ISerializeBeforeRead sbi = o as ISerializeBeforeRead;
            if (o is ISerializeBeforeRead)
            {
                sbi.OnBeforeRead();
            }

            if (o is ISerializable)
            {
                // se il tipo è gia ISerializable ci pensa lui a leggere i suoi campi ed il suo stato
                // chiamando il metodo Read di questa interfaccia
                ((ISerializable)o).Read(this);
            }
            else
            {
                // altrimenti si leggono le proprietà dell'oggetto
                ReadObject(o);
            }

            // se il tipo implementa ISerializeAfterRead possiamo chiamare il relativo
            // evento 
            ISerializeAfterRead sai = o as ISerializeAfterRead;
            if (o is ISerializeAfterRead)
            {
                sai.OnAfterRead();
            }

            _currentObject = oldCurrentObject;
        }

        /// <summary>
        /// Appends one object per element of the current decoded array to p, without clearing p
        /// first. The element type starts as the list's first generic argument and is replaced by
        /// any element's type-name entry. That replacement carries over to later elements that have
        /// no entry of their own. If no type is known, reading stops and keeps the elements added
        /// so far.
        /// </summary>
        void ReadCollection(IList p)
        {
            // come prima cosa salviamo l'elemento corrente
            DynamicJsonArray o1 = _currentObject as DynamicJsonArray;
            if (o1 == null) return;

            object oldCurrentObject = _currentObject;
            Type curType;

            if (p.GetType().GenericTypeArguments == null || p.GetType().GenericTypeArguments.Length == 0)
            {
                curType = null;
            }
            else
            {
                curType = p.GetType().GenericTypeArguments[0];
            }

            // per ogni campo dobbiamo:
            IEnumerator e = o1.GetEnumerator();
            while (e.MoveNext())
            {
                object ii = e.Current;
                // Each element becomes the cursor so its own ISerializable.Read or ReadObject
                // reads from it.
                _currentObject = ii;

                if (ReadString(_currentObject, Serializer.TypeOfName) != null)
                {
                    curType = ReflectUti.FindType(ReadString(_currentObject, Serializer.TypeOfName));
                }

                if (curType == null)
                {
                    _currentObject = oldCurrentObject;
                    return;
                }

                object o = ReflectUti.Create(curType);

                // se il tipo implementa ISerializeBeforeRead possiamo chiamare il relativo
                // evento
                ISerializeBeforeRead sbi = o as ISerializeBeforeRead;
                if (o is ISerializeBeforeRead)
                {
                    sbi.OnBeforeRead();
                }

                if (o is ISerializable)
                {
                    ((ISerializable)o).Read(this);
                }
                else
                {
                    ReadObject(o);
                }

                // se il tipo implementa ISerializeAfterRead possiamo chiamare il relativo
                // evento dopo aver deserializzato tutto
                ISerializeAfterRead sai = o as ISerializeAfterRead;
                if (o is ISerializeAfterRead)
                {
                    sai.OnAfterRead();
                }

                p.Add(o);
            }

            _currentObject = oldCurrentObject;
        }

        /// <summary>
        /// Clears p, then refills it from the member dictionary of the current node. Keys and
        /// values are typed from the first IDictionary`2 interface, and a non-generic dictionary
        /// falls back to object keys. Only string, int and enum keys are loaded, so any other key
        /// type leaves p empty. Null values are skipped.
        /// </summary>
        void ReadDictionary(IDictionary p)
        {
            p.Clear();

            Type dictType = p.GetType().GetInterface("IDictionary`2");
            Type keyType = dictType != null ? dictType.GetGenericArguments()[0] : typeof(object);
            Type valueType = dictType != null ? dictType.GetGenericArguments()[1] : typeof(object);
            bool isString = keyType == typeof(string);
            bool isInt = keyType == typeof(int);
            bool isEnum = keyType.IsEnum;

            if (isString || isInt || isEnum)
            {
                // Json.Net non legge la chiave delle collection con chiave
                // molto sporco forzando in questo modo
                var fi = _currentObject.GetType().GetField("_dictionary", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (fi != null)
                {
                    var o1 = fi.GetValue(_currentObject) as Dictionary<string, object>;
                    if (o1 != null)
                    {
                        object old = _currentObject;
                        foreach (var v in o1)
                        {
                            if (v.Value == null) continue;
                            object k = null;
                            if (isString) k = v.Key;
                            else if (isInt) k = StringUti.ToInt(v.Key.Substring(1));
                            else if (isEnum) k = ReflectUti.EnumFromName(keyType, v.Key);
                            // An enum key whose name does not resolve to a value is left out.
                            if (k != null)
                            {
                                if (Serializer.IsAttribute(v.Value.GetType()))
                                {
                                    // qualche chiavi può essere vuota, cosi la ignoro
                                    try
                                    {
                                        // A scalar value that fails conversion to the value type
                                        // throws here, and that entry is skipped.
                                        p.Add(k, ReflectUti.ConvertTo(v.Value, valueType));
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // A complex value becomes the cursor and is read with a null
                                    // name, so Read works on it directly and uses any type-name
                                    // entry it holds.
                                    _currentObject = v.Value;


                                    p.Add(k, Read(null, valueType));
                                }
                            }
                        }

                        _currentObject = old;
                    }
                }

                return;
            }
        }

        /// <summary>
        /// Dictionaries and lists get their own readers. Every other object is filled through the
        /// Serializer helpers, which are passed this reader so they can read its attributes and
        /// children.
        /// </summary>
        void ReadObject(object o)
        {
            // se è una collection di oggetti deserializzbili 
            if (o is IDictionary)
            {
                ReadDictionary((IDictionary)o);
                return;
            }

            if (o is IList)
            {
                ReadCollection((IList)o);
                return;
            }
            
            // tutto il resto

            // controllo se serve chiamare un evento custom
            Serializer.ReadAttributes(this, o);

            Serializer.ReadChildren(this, o);
        }

        /// <summary>
        /// True when the named value exists and its text is not empty by StringUti.IsNull; the type
        /// argument is not used.
        /// </summary>
        public bool HasAttribute(string Name, Type type)
        {
            string s = ReadString(_currentObject, Name);
            return (!StringUti.IsNull(s));
        }

        /// <summary>
        /// This overload always returns null.
        /// </summary>
        public object ReadAttribute(string name)
        {
            return null;
        }

        /// <summary>
        /// Reads a scalar member of the current node: it gets the text form from ReadString, then
        /// parses it according to the target type. An empty string gives zero for numeric types and
        /// false for bool. Any parse exception gives null. When the value is missing or no branch
        /// matches, int and double get Defs.Null and every other type gets null.
        /// </summary>
        public object ReadAttribute(MemberInfo mi, string Name, Type type)
        {
            // attenzione in Serializable c'è un errore che fa sì che passi type = null
            // in questo caso calcoto il type dalla info

            // in tutti i casi se current è null ritorna null
            if (_currentObject == null) return null;

            if (type == null)
            {
                if (mi != null) type = ReflectUti.FieldType(mi);
            }

            try
            {
                string s = ReadString(_currentObject, Name);
                if (s != null)
                {
                    if (type == typeof(bool))
                    {
                        // The text is lowercased first so that "True" parses as true through
                        // XmlConvert.
                        return (!StringUti.IsNull(s)) && XmlConvert.ToBoolean(s.ToLower());
                    }
                    if (type == typeof(int))
                    {
                        return StringUti.IsNull(s) ? 0 : XmlConvert.ToInt32(s);
                    }
                    if (type == typeof(long))
                    {
                        return StringUti.IsNull(s) ? 0L : XmlConvert.ToInt64(s);
                    }
                    if (type == typeof(double))
                    {
                        return StringUti.IsNull(s) ? 0.0 : XmlConvert.ToDouble(s);
                    }
                    if (type == typeof(decimal))
                    {
                        return StringUti.IsNull(s) ? 0.0m : XmlConvert.ToDecimal(s);
                    }
                    if (type == typeof(string))
                    {
                        return s;
                    }

                    if (type == typeof(DateTime))
                    {
                        return XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.Utc);
                    }

                    if (type == typeof(TimeSpan))
                    {
                        return XmlConvert.ToTimeSpan(s);
                    }

                    if (type == typeof(Color))
                    {
                        return ColorUti.FromHtml(s);
                    }

                    // controllo se è una variabile che implementa la nostra seriallizazione "da valore"
                    if (SirioUti.HasInterface(type, typeof(ISerializableAsValue)))
                    {
                        // Value-serializable types are built empty and filled by assigning the raw
                        // text to SerializableValue, with the before-read and after-read hooks
                        // around that assignment.
                        ISerializableAsValue o = (ISerializableAsValue)ReadNewObjectFromType(type);

                        ISerializeBeforeRead sbi = o as ISerializeBeforeRead;
                        if (o is ISerializeBeforeRead)
                        {
                            sbi.OnBeforeRead();
                        }

                        o.SerializableValue = s;

                        ISerializeAfterRead sai = o as ISerializeAfterRead;
                        if (o is ISerializeAfterRead)
                        {
                            sai.OnAfterRead();
                        }

                        return o;
                    }

                    if (mi != null)
                    {
                        if (ReflectUti.HasAttribute<SerializeAttribute>(mi))
                        {
                            // Members marked for the native serializer are deserialized from the
                            // text; a result that is not assignable to the target type is returned
                            // as null rather than falling through to the enum check.
                            if (ReflectUti.Attribute<SerializeAttribute>(mi).nativeSerializer)
                            {
                                // cerco di convertirlo
                                object v = ReflectUti.Deserialize(s);
                                if (v != null && type.IsAssignableFrom(v.GetType()))
                                {
                                    return v;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                    }

                    if (type.IsEnum)
                    {
                        var e = ReflectUti.EnumFromName(type, s);
                        return e;
                    }
                }
            }
            catch
            {
                return null;
            }

            // restituiamo il valore di default
            if (type == typeof(int)) return (int)Defs.Null;
            if (type == typeof(double)) return (double)Defs.Null;
            return null;
        }

        /// <summary>
        /// Lists the names of the current node's fields that are not nested decoded objects or
        /// arrays, so they can be read through ReadAttribute.
        /// </summary>
        public IEnumerable<string> AttributeNames
        {
            get
            {
                // validiamo i campi dell'oggetto
                FieldInfo[] fi = _currentObject.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (FieldInfo f in fi)
                {
                    if (f.FieldType != typeof(DynamicJsonObject) && f.FieldType != typeof(DynamicJsonArray))
                    {
                        yield return f.Name;
                    }
                }

                yield break;
            }
        }

        /// <summary>
        /// Returns the raw decoded dynamic tree, with no mapping onto typed objects.
        /// </summary>
        public static object ReadObjectFromString(string jSon)
        {
            var o = Json.Decode(jSon);
            return o;
        }

        /// <summary>
        /// Fills an existing object from the root node, since a null name makes FindValue return
        /// the root itself.
        /// </summary>
        public static void ReadFromString(string JSon, object o)
        {
            using (SerializeJSonReader sr = new SerializeJSonReader(JSon))
            {
                sr.Read(null, o);
            }
        }

        /// <summary>
        /// Splits a top-level JSON array of objects into one text per object and deserializes each
        /// as T. Null input gives null, and blank input gives an empty list. Input not wrapped in
        /// brackets throws. For "[{"a":"}"},{"b":1}]" the result is two items, because the brace
        /// inside the quoted string does not change the depth.
        /// </summary>
        public static List<T> ReadListFromString<T>(string json) where T : class
        {
            if (json == null) return null;

            json = json.Trim();

            List<T> l = new List<T>();

            if (json.Length == 0) return l;

            if (json[0] != '[' || json[json.Length - 1] != ']') throw new Exception("Not a json string [{...},{...},...]");

            StringBuilder sb = new StringBuilder();

            // The outer brackets are removed so the loop only sees the elements and their
            // separators.
            json = json.Substring(1, json.Length - 2);

            int n_braces = 0;
            bool insideObject = false;
            bool inString = false;
            bool escaped = false;

            foreach (char c in json)
            {
                // Inside a string, each character is copied and braces are not counted. An escaped
                // character, such as a quote after a backslash, does not end the string.
                if (inString)
                {
                    sb.Append(c);
                    if (escaped) escaped = false;
                    else if (c == '\\') escaped = true;
                    else if (c == '"') inString = false;
                    continue;
                }

                if (c == '"' && insideObject)
                {
                    inString = true;
                    sb.Append(c);
                    continue;
                }

                if (c == '{')
                {
                    // Depth 0 to 1 starts a new object; deeper braces are copied unchanged.
                    if (n_braces == 0) { insideObject = true; sb.Append(c); }
                    else sb.Append(c);
                    ++n_braces;
                    continue;
                }

                if (c == '}')
                {
                    // Closing at depth 1 completes one top-level object, which is deserialized at
                    // once and the buffer cleared.
                    if (n_braces == 1)
                    {
                        insideObject = false;
                        sb.Append(c);
                        l.Add(SerializeJSonReader.ReadFromString<T>(sb.ToString()));
                        sb.Clear();
                    }
                    else sb.Append(c);
                    --n_braces;
                    continue;
                }

                // Commas between objects are separators and are dropped.
                if (c == ',' && insideObject == false) continue;

                // A bracket outside any object stops the scan and returns what has been read so
                // far.
                if (insideObject == false && c == ']')
                {
                    return l;
                }

                if (insideObject == false && (c == ' ' || c == '\n' || c == '\r' || c == '\t'))
                {
                    continue;
                }

                // Any other non-whitespace character between objects, such as a bare number, makes
                // the input invalid.
                if (insideObject == false) throw new Exception("Not a json string [{...},{...},...]");

                sb.Append(c);
            }

            return l;
        }

        /// <summary>
        /// Reads the array with ReadListFromString and keys each item by the value of its field
        /// named fieldId; when two items share a key, the later one replaces the earlier.
        /// </summary>
        public static Dictionary<TKey, TClass> ReadDictionaryFromString<TKey, TClass>(string fieldId, string json) where TClass : class
        {
            var l = ReadListFromString<TClass>(json);
            if (l == null) return null;

            var d = new Dictionary<TKey, TClass>();
            foreach (var s in l)
            {
                d[ReflectUti.GetField<TKey>(typeof(TClass), s, fieldId, default(TKey))] = s;
            }

            return d;
        }

        public static T ReadFromString<T>(string JSon) where T : class
        {
            return (T)ReadFromString(JSon, typeof(T));
        }

        /// <summary>
        /// Null or empty text gives null without decoding; otherwise the root is read as the given
        /// type, or as the type named in its type-name entry.
        /// </summary>
        public static object ReadFromString(string JSon, Type type)
        {
            if (StringUti.IsNull(JSon)) return null;
            using (SerializeJSonReader sr = new SerializeJSonReader(JSon))
            {
                return sr.Read(null, type);
            }
        }

        /// <summary>
        /// Untyped read: the root must carry a type-name entry, or the result is null.
        /// </summary>
        public static object ReadFromString(string JSon)
        {
            using (SerializeJSonReader sr = new SerializeJSonReader(JSon))
            {
                object o = sr.Read(null);
                return o;
            }
        }
        
        /// <summary>
        /// List reading without a name is not supported by this reader.
        /// </summary>
        public List<object> Read()
        {
            throw new NotSupportedException();
        }

        public static string UnescapeString(string s)
        {
            if (StringUti.IsNull(s)) return string.Empty;

            StringBuilder result = new StringBuilder();
            for (int x = 0; x < s.Length; x++)
            {
                char thisChar = s[x];

                // skip unescaping, if this character isn't escaped or is the last one
                if (thisChar != '\\' || x >= s.Length - 1) { result.Append(thisChar); continue; }

                string nextChars = s.Substring(x, 2);
                // The switch picks the character after the backslash; the equality checks inside
                // always match because the first character is a backslash.
                switch (nextChars.Length != 2 ? '\0' : nextChars[1])
                {
                    case 't': if (nextChars == "\\t") { result.Append('\t'); } break;
                    case 'n': if (nextChars == "\\n") { result.Append('\n'); } break;
                    case 'r': if (nextChars == "\\r") { result.Append('\r'); } break;
                    case 'f': if (nextChars == "\\f") { result.Append('\f'); } break;
                    case 'b': if (nextChars == "\\b") { result.Append('\b'); } break;
                    case '"': if (nextChars == "\\\"") { result.Append('"'); } break;
                    case '\'': if (nextChars == "\\\'") { result.Append('\''); } break;
                    case '\\': if (nextChars == "\\\\") { result.Append('\\'); } break;
                    default: result.Append(nextChars); break;
                }

                // Skips the escaped character, which has already been handled with its backslash.
                x++;
            }

            return result.ToString();
        }

        /// <summary>
        /// Raw content reads are not supported by this reader, with or without a child definition.
        /// </summary>
        public string ReadContent()
        {
            throw new NotSupportedException();
        }

        public string ReadContent(SerializableChildDef cd)
        {
            throw new NotSupportedException();
        }
    }
}
