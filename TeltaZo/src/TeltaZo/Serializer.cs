/*
 * Maps object members to a reader or writer, using the member metadata from FieldList and the
 * SerializeAttribute settings. Members of scalar or value-like types, and members marked
 * nativeSerializer, go out as attributes; all others become named child elements. Reading and
 * writing both handle attributes first, then children. Objects implementing ISerializeKeepUnknown
 * can keep attribute names their type does not map, and these are written back after the known
 * attributes. While each child is processed, the reader's or writer's saCurrent is swapped to that
 * child's SerializeAttribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;
using BelleLio;

namespace TeltaZo {
    public static class Serializer {
        internal const string TypeOfName = "TypeOf";
        internal const string KeyName = "Key";
        internal const string RowName = "Row";
        internal const string ValueName = "Value";

        /// <summary>
        /// nativeSerializer on the member forces attribute form whatever its type; otherwise the
        /// decision rests on the member's declared type.
        /// </summary>
        public static bool IsAttribute(MemberInfo mi) {
            SerializeAttribute sa = ReflectUti.Attribute<SerializeAttribute>(mi);
            if(sa != null) {
                if(sa.nativeSerializer) {
                    return true;
                }
            }
            return IsAttribute(ReflectUti.FieldType(mi));
        }

        /// <summary>
        /// The types listed here, enums, ISerializableAsValue implementers and double arrays are
        /// written as attributes; every other type becomes a child element.
        /// </summary>
        public static bool IsAttribute(Type type) {
            if(type == typeof(Boolean)) {
                return true;
            }
            if(type == typeof(Int32)) {
                return true;
            }
            if(type == typeof(Int64)) {
                return true;
            }
            if(type == typeof(Double)) {
                return true;
            }
            if(type == typeof(Decimal)) {
                return true;
            }
            if(type == typeof(Single)) {
                return true;
            }
            if(type == typeof(String)) {
                return true;
            }
            if(type.IsEnum) {
                return true;
            }
            if(type == typeof(DateTime)) {
                return true;
            }
            if(type == typeof(TimeSpan)) {
                return true;
            }
            if(type == typeof(Color)) {
                return true;
            }
            if(SirioUti.HasInterface(type, typeof(ISerializableAsValue))) {
                return true;
            }
            if(type == typeof(Point)) {
                return true;
            }
            if(type == typeof(Rectangle)) {
                return true;
            }
            if(StoreHelper.IsAttribute(type)) {
                return true;
            }
            return false;
        }

        public static void ReadProperties(this ISerializable obj, ISerializerReader reader) {
            ReadProperties((object)obj, reader);
        }

        /// <summary>
        /// unknowns is cleared before reading so that entries from an earlier load of the same
        /// object are not kept alongside the new ones.
        /// </summary>
        public static void ReadProperties(object obj, ISerializerReader reader) {
            ISerializeKeepUnknown sk = obj as ISerializeKeepUnknown;
            if(sk != null) {
                sk.unknowns = null;
            }
            ReadAttributes(reader, obj);
            ReadChildren(reader, obj);
        }

        public static void WriteProperties(this ISerializable obj, ISerializerWriter writer) {
            WriteProperties((object)obj, writer);
        }

        public static void WriteProperties(object obj, ISerializerWriter writer) {
            WriteAttributes(writer, obj);
            WriteChildren(writer, obj);
        }

        public static bool HasAttribute<T>(this ISerializerReader reader, string Name) {
            return reader.HasAttribute(Name, typeof(T));
        }

        /// <summary>
        /// Enums are read as a string and converted by name with ReflectUti.EnumFromName; other
        /// types go straight to the reader with no member info.
        /// </summary>
        public static T ReadAttribute<T>(this ISerializerReader reader, string name) {
            Type type = typeof(T);
            if(type.IsEnum) {
                string stValue = ReadAttribute<string>(reader, name);
                T value = (T)ReflectUti.EnumFromName(type, stValue, true);
                return value;
            }
            return (T)reader.ReadAttribute(null, name, type);
        }

        /// <summary>
        /// loaded collects the attribute names matched to fields, so the second pass can tell which
        /// attributes in the input no field claimed.
        /// </summary>
        internal static void ReadAttributes(this ISerializerReader reader, object obj) {
            ContextTree tree = new ContextTree();
            FieldList fl = FieldList.Get(obj.GetType());
            tree.loaded = new HashSet<string>();
            foreach(SerializeFieldDef fd in fl.fields.Values.Where(z => z.isAttribute)) {
                // The reader is asked for the attribute with the member's type. When it is absent,
                // a saveAsContent member takes the element's text content instead; otherwise the
                // field keeps its current value.
                if(reader.HasAttribute(fd.sa.name, ReflectUti.FieldType(fd.fi))) {
                    bool b = tree.loaded.Add(fd.sa.name);
                    // For nullable members fd.ft is passed as the type to read instead of the
                    // declared field type.
                    ReflectUti.SetValue(fd.fi, obj, reader.ReadAttribute(fd.fi, fd.sa.name, fd.isNullable ? fd.ft : ReflectUti.FieldType(fd.fi)));
                } else {
                    if(fd.sa.saveAsContent) {
                        bool b = tree.loaded.Add(fd.sa.name);
                        ReflectUti.SetValue(fd.fi, obj, reader.ReadContent());
                    }
                }
            }

            ISerializeKeepUnknown isk = obj as ISerializeKeepUnknown;
            if(isk != null) {
                // Each unclaimed attribute with a non-null value is stored as an Attribute entry.
                // The list is created on the first such value, so once ReadProperties has cleared
                // it, unknowns stays null when nothing is left over.
                foreach(string s in reader.AttributeNames.Where(tree.DontInLoaded)) {
                    object value = reader.ReadAttribute(s);
                    if(value != null) {
                        List<FunctionStream> lst = isk.unknowns as List<FunctionStream>;
                        if(lst == null) {
                            lst = new List<FunctionStream>();
                            isk.unknowns = lst;
                        }
                        lst.Add(new FunctionStream { path = FunctionStream.PathHelper.Attribute, fn = s, fo = value });
                    }
                }
            }
        }

        /// <summary>
        /// Holds the loaded names so that DontInLoaded can serve as the filter predicate.
        /// </summary>
        class ContextTree {
            public HashSet<string> loaded;
            public bool DontInLoaded(string s) {
                return !loaded.Contains(s);
            }
        }

        /// <summary>
        /// Only children whose name matches a field that is not an attribute are read; unmatched
        /// children are skipped and are not kept as unknowns.
        /// </summary>
        internal static void ReadChildren(this ISerializerReader reader, object obj) {
            FieldList fl = FieldList.Get(obj.GetType());
            foreach(SerializableChildDef cd in reader.Children) {
                SerializeFieldDef fd;
                if(fl.fields.TryGetValue(cd.Name, out fd)) {
                    if(!fd.isAttribute) {
                        // saCurrent is replaced by the field's settings for the nested read and
                        // restored in finally. Nested objects therefore see their own member's
                        // attribute, and an exception does not leave the outer setting changed.
                        SerializeAttribute oldSa = reader.saCurrent;
                        reader.saCurrent = fd.sa;
                        try {
                            object value = reader.Read(cd.Name, ReflectUti.FieldType(fd.fi));
                            ReflectUti.SetValue(fd.fi, obj, value);
                        } finally {
                            reader.saCurrent = oldSa;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when a value should be omitted, and null always counts as default. Without
        /// a defaultValue, only the listed numeric, date, time and colour types can count as
        /// default, through their IsNull checks or Color.IsEmpty; any other non-null value is
        /// written.
        /// </summary>
        static bool DefaultValue(object value, SerializeAttribute sa) {
            if(value == null) {
                return true;
            }
            Type t = value.GetType();
            if(sa.defaultValue == null) {
                if(t == typeof(Int32)) {
                    return Defs.IsNull((Int32)value);
                }
                if(t == typeof(Int64)) {
                    return Defs.IsNull((Int64)value);
                }
                if(t == typeof(Double)) {
                    return Defs.IsNull((Double)value);
                }
                if(t == typeof(Single)) {
                    return Defs.IsNull((Single)value);
                }
                if(t == typeof(DateTime)) {
                    return DateTimeUti.IsNull((DateTime)value);
                }
                if(t == typeof(TimeSpan)) {
                    return TimeSpanUti.IsNull((TimeSpan)value);
                }
                if(t == typeof(Color)) {
                    Color c = (Color)value;
                    return c.IsEmpty;
                }
                return false;
            }
            if(t == typeof(Boolean)) {
                return (Boolean)value == (Boolean)sa.defaultValue;
            }
            // For an int field with defaultValue 5, the value 5 returns true and is skipped. The
            // value 7 falls through to Defs.IsNull(7), so the result then depends on that check
            // alone.
            if(t == typeof(Int32)) {
                if((Int32)value != SqlUti.GetValueAsInt(sa.defaultValue, 0)) {
                    return Defs.IsNull((Int32)value);
                }
                return true;
            }
            if(t == typeof(Int64)) {
                if((Int64)value != SqlUti.GetValueAsLong(sa.defaultValue, 0)) {
                    return Defs.IsNull((Int64)value);
                }
                return true;
            }
            if(t == typeof(Double)) {
                if((Double)value != SqlUti.GetValueAsReal(sa.defaultValue, 0)) {
                    return Defs.IsNull((Double)value);
                }
                return true;
            }
            if(t == typeof(decimal)) {
                return (decimal)value == SqlUti.GetValueAsDecimal(sa.defaultValue);
            }
            if(t == typeof(Single)) {
                if((Single)value != (Single)SqlUti.GetValueAsReal(sa.defaultValue, 0)) {
                    return Defs.IsNull((Single)value);
                }
                return true;
            }
            if(t == typeof(String)) {
                return (string)value == (string)sa.defaultValue;
            }
            if(t == typeof(DateTime)) {
                return (DateTime)value == (DateTime)sa.defaultValue;
            }
            if(t == typeof(TimeSpan)) {
                return (TimeSpan)value == (TimeSpan)sa.defaultValue;
            }
            if(t == typeof(Color)) {
                return (Color)value == (Color)sa.defaultValue;
            }
            if(t.IsEnum) {
                return ReflectUti.EnumToName(value, true) == ReflectUti.EnumToName(sa.defaultValue, true);
            }
            // Value-like types compare their SerializableValue with the default's ToString text;
            // remaining types use Equals.
            ISerializableAsValue sav = value as ISerializableAsValue;
            if(sav != null) {
                return sav.SerializableValue == sa.defaultValue.ToString();
            }
            return value.Equals(sa.defaultValue);
        }

        /// <summary>
        /// excepts pre-seeds loaded so that an attribute with that name is never written. The same
        /// set also lets only the first field with a given name be written.
        /// </summary>
        internal static void WriteAttributes(this ISerializerWriter writer, object obj, string excepts = null) {
            FieldList fl = FieldList.Get(obj.GetType());
            HashSet<string> loaded = new HashSet<string>();
            if(!StringUti.IsNull(excepts)) {
                bool b = loaded.Add(excepts);
            }
            foreach(SerializeFieldDef fd in fl.fields.Values.Where(z => z.isAttribute && z.sa != null && !z.sa.dontSave)) {
                // saveOnlyFull members are written only when the writer does a full save.
                if(writer.fullSave || !fd.sa.saveOnlyFull) {
                    string name = fd.sa.name;
                    if(!loaded.Contains(name)) {
                        bool b = loaded.Add(name);
                        object value = ReflectUti.GetValue(fd.fi, obj);
                        // Content members bypass the default check, and a value that is not a
                        // string is passed on as null.
                        if(fd.sa.saveAsContent) {
                            writer.WriteContent(value as String);
                        } else { 
                            if(!DefaultValue(value, fd.sa)) {
                                bool f = writer.WriteAttribute(fd.fi, name, value, fd.sa);
                            }
                        }
                    }
                }
            }

            ISerializeKeepUnknown isk = obj as ISerializeKeepUnknown;
            if(isk != null) {
                if(isk.unknowns != null) {
                    List<FunctionStream> lst = isk.unknowns as List<FunctionStream>;
                    if(lst != null) {
                        if(lst != null) {
                            // Kept unknown attributes are written after all mapped ones, so an
                            // object that is loaded and saved again keeps the attributes its type
                            // does not map.
                            foreach(FunctionStream fs in lst.Where(z => z.path == FunctionStream.PathHelper.Attribute)) {
                                bool b = writer.WriteAttribute(fs.fn, fs.fo);
                            }
                        }
                    }
                }
            }
        }

        internal static void WriteChildren(this ISerializerWriter writer, object obj) {
            FieldList fl = FieldList.Get(obj.GetType());
            // The sort puts members whose fi is a FieldInfo before the rest. OrderBy is stable, so
            // members keep their FieldList order within each group.
            foreach(SerializeFieldDef fd in fl.fields.Values.Where(z => !z.isAttribute && z.sa != null && !z.sa.dontSave).OrderBy(z => (z.fi as FieldInfo) == null ? 1 : 0)) {
                if(writer.fullSave || !fd.sa.saveOnlyFull) {
                    string name = fd.sa.name;
                    SerializeAttribute oldSa = writer.saCurrent;
                    writer.saCurrent = fd.sa;
                    try {
                        // Unlike attributes, children are written even when the value equals the
                        // default; saveType is passed on to the writer.
                        writer.Write(name, ReflectUti.GetValue(fd.fi, obj), fd.sa.saveType);
                    } finally {
                        writer.saCurrent = oldSa;
                    }
                }
            }
        }

        public static bool HasChild(this ISerializerReader reader, string Name) {
            foreach(SerializableChildDef cd in reader.Children) {
                if(cd.Name == Name) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first child named Name read as T, or null when none matches; HasChild uses
        /// the same exact, case-sensitive name comparison.
        /// </summary>
        public static T Read<T>(this ISerializerReader reader, string Name) where T : class {
            foreach(SerializableChildDef cd in reader.Children) {
                if(cd.Name == Name) {
                    return cd.Read<T>();
                }
            }
            return null;
        }

        /// <summary>
        /// A null object is ignored; for an object implementing ISerializable_AfterLoad,
        /// OnAfterLoad is called once per call here.
        /// </summary>
        public static void RaiseAfterLoad(this ISerializerReader reader, object o) {
            if(o == null) {
                return;
            }
            ISerializable_AfterLoad sal = o as ISerializable_AfterLoad;
            if(sal != null) {
                sal.OnAfterLoad();
            }
        }
    }
}
