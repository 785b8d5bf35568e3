/*
 * Serializes an object graph to XML, either into a file or into a string, by wrapping an
 * XmlWriter. The static entry points build an indented Unicode writer, wrap it in an instance,
 * copy the full-save flag and call Write. Write picks one of three element shapes: an
 * ISerializableAsValue element carrying a _value attribute, an ISerializable element that adds its
 * own output after its attributes and children, or a generic element whose content goes through
 * WriteData. WriteData sends lists, dictionaries and plain objects down separate paths, and scalar
 * values end as attributes through WriteAttribute. Disposing ends the document and closes the
 * writer, so it must come last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Collections;
using BelleLio;

namespace TeltaZo {
    public partial class SerializeXmlWriter : ISerializerWriter, IDisposable {

        /// <summary>
        /// Dispose sets this to null, so no method may be called on the instance after Dispose.
        /// </summary>
        private XmlWriter writer;
        /// <summary>
        /// Backing field of saCurrent, which the shown code only reads: Write and WriteData take
        /// the empty-collection rule, row name and saveType from it.
        /// </summary>
        private SerializeAttribute _currentSettings;
        /// <summary>
        /// Set by the static entry points before Write runs, and exposed read-only through
        /// fullSave.
        /// </summary>
        internal bool _fullSave = false;

        /// <summary>
        /// Starts no document here, so the caller decides whether WriteStartDocument is called;
        /// Dispose still calls WriteEndDocument on this writer.
        /// </summary>
        private SerializeXmlWriter(XmlWriter writer) {
            this.writer = writer;
        }

        /// <summary>
        /// Creates, starts and owns its own writer, which Dispose then ends and closes.
        /// </summary>
        private SerializeXmlWriter(string filename) {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = Builder.Null;
            settings.Encoding = Encoding.Unicode;
            settings.NewLineOnAttributes = true;

            writer = XmlWriter.Create(filename, settings);
            writer.WriteStartDocument();
        }

        public static void WriteToFile(string filename, string name, object o, bool saveType = true, bool fullSave = false) {
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = Paint.Null;
            settings.Encoding = Encoding.Unicode;
            settings.NewLineOnAttributes = true;

            using (XmlWriter xml = XmlWriter.Create(filename, settings)) {
                xml.WriteStartDocument();

                // The inner using ends first, so the document is ended and the writer closed
                // before the outer using disposes the same XmlWriter.
                using (SerializeXmlWriter writerSet = new SerializeXmlWriter(xml)) {
                    writerSet._fullSave = fullSave;
                    writerSet.Write(name, o, saveType);
                }

            }
        }


        /// <summary>
        /// A null object gives null, not an empty string.
        /// </summary>
        public static string WriteToString(string Name, object o, bool saveType = true, bool fullSave = false) {
            if (o == null) return null;

            using(StringWriter sw = new StringWriter()) {
                var settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = Sound.Null;
                settings.Encoding = Encoding.Unicode;
                settings.NewLineOnAttributes = true;

                using (XmlWriter xml = XmlWriter.Create(sw, settings)) {

                    using (SerializeXmlWriter writerSet = new SerializeXmlWriter(xml)) {
                        writerSet._fullSave = fullSave;
                        writerSet.Write(Name, o, saveType);
                    }
                }

                // Read only after both usings have ended, so the writer has been closed and its
                // output is all in sw.
                return sw.ToString();
            }
        }

        /// <summary>
        /// Call once: a second call reaches a null writer and throws NullReferenceException.
        /// </summary>
        public void Dispose() {
            writer.WriteEndDocument();
            writer.Close();
            writer = null;
        }

        public SerializeAttribute saCurrent {
            get {
                return _currentSettings;
            }
            set {
                _currentSettings = value;
            }

        }

        public bool fullSave {
            get {
                return this._fullSave;
            }
        }

        /// <summary>
        /// The element name is the full type name and the type is always recorded; a null o throws
        /// from GetType.
        /// </summary>
        public void Write(object o) {
            Write(o.GetType().FullName, o, true);
        }

        /// <summary>
        /// The write state is taken before the start element is written, so it tells whether
        /// anything came before this object; the generic branch uses it.
        /// </summary>
        public void Write(string Name, object o, bool saveType = true) {
            if (o == null) return;
            WriteState lastState = writer.WriteState;
            // ISerializableAsValue is tested first, so a type that also implements ISerializable
            // is written as a value. A null SerializableValue leaves an empty element with no
            // _type.
            if (o is ISerializableAsValue) {
                // A null name falls back to the type name from ReflectUti.TypeName.
                writer.WriteStartElement(Name == null ? ReflectUti.TypeName(o.GetType()) : Name);
                string buf = ((ISerializableAsValue)o).SerializableValue;
                if (buf != null) {
                    if (saveType) {
                        if (!StringUti.IsNull(ReflectUti.FriendlyName(o.GetType(), true)))
                            WriteAttribute(null, "_type", ReflectUti.FriendlyName(o.GetType(), true), null);
                    }
                    WriteAttribute(null, "_value", buf, null);
                }

                writer.WriteEndElement();
            } else if (o is ISerializable) {
                writer.WriteStartElement(Name == null ? ReflectUti.TypeName(o.GetType()) : Name);
                if (saveType) {
                    if (!StringUti.IsNull(ReflectUti.FriendlyName(o.GetType(), true)))
                        WriteAttribute(null, "_type", ReflectUti.FriendlyName(o.GetType(), true), null);
                }
                // Attributes go before children because an element's attributes cannot be added
                // once child content has been written; the object's own Write then appends after
                // both.
                Serializer.WriteAttributes(this, o);
                Serializer.WriteChildren(this, o);
                ((ISerializable)o).Write(this);
                writer.WriteEndElement();
            } else {
                // With emptyIsDefault set in the current list or dictionary settings, an empty
                // collection writes no element at all.
                if (saCurrent is SerializeListAttribute) {
                    if (((SerializeListAttribute)saCurrent).emptyIsDefault) {
                        if (o is IList) {
                            if (((IList)o).Count == 0) return;
                        }
                    }
                }
                if (saCurrent is SerializeDictionaryAttribute) {
                    if (((SerializeDictionaryAttribute)saCurrent).emptyIsDefault) {
                        if (o is IDictionary) {
                            if (((IDictionary)o).Count == 0) return;
                        }
                    }
                }

                writer.WriteStartElement(Name == null ? ReflectUti.TypeName(o.GetType()) : Name);
                Type type = o.GetType();
                if (saveType) {
                    if (!StringUti.IsNull(ReflectUti.FriendlyName(o.GetType(), true)))
                        WriteAttribute(null, "_type", ReflectUti.FriendlyName(o.GetType(), true), null);
                }

                // Attribute-type values become element text only when something was already
                // written before this call; at the very start of the output they go to WriteData
                // instead.
                if (Serializer.IsAttribute(type) && lastState != WriteState.Start) {
                    writer.WriteValue((o is ISerializableAsValue) ? ((ISerializableAsValue)o).SerializableValue : o);
                } else 
                    WriteData(o);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Rows default to the name "r"; when list settings are present, their saveType replaces
        /// the argument.
        /// </summary>
        private void WriteData(IList list, bool saveType) {
            SerializeListAttribute listSet = saCurrent as SerializeListAttribute;
            string rowname = listSet == null ? "r" : listSet.rowName;
            bool defExcept = listSet == null ? false : listSet.emptyIsDefault;
            if (listSet != null) saveType = listSet.saveType;
            if (list == null || (defExcept && list.Count == 0)) return;
            Type typeList = list.GetType();
            // The choice is made on the declared element type. Arrays use their element type;
            // other lists use their first generic argument, and lists without one take the row path.
            if (typeList.IsArray ? Serializer.IsAttribute(typeList.GetElementType()) : (typeList.GetGenericArguments().Length > 0 && Serializer.IsAttribute(typeList.GetGenericArguments()[0]))) {
                // Each non-null row becomes its own element with a _value attribute, e.g. a
                // List<int> {3, 5} without settings gives <r _value="3"/><r _value="5"/>. Null
                // rows are dropped, so fewer rows than Count may appear.
                foreach (object row in list) {
                    if (row == null) continue;
                    writer.WriteStartElement(rowname);
                    WriteAttribute(null, "_value", row, null);
                    writer.WriteEndElement();
                }
            } else {

                // The rows are copied first, so the writing loop runs over this snapshot rather
                // than the source collection.
                List<object> rowList = new List<object>();
                foreach (object o in list) { 
                    rowList.Add(o);
                }

                foreach (object row in rowList) {
                    if (row == null) continue;
                    writer.WriteStartElement(rowname);

                    if (saveType) {
                        if (!StringUti.IsNull(ReflectUti.FriendlyName(row.GetType(), true)))
                            WriteAttribute(null, "_type", ReflectUti.FriendlyName(row.GetType(), true), null);
                    }
                    // Same order as in Write: attributes, then children, then the row's own
                    // output.
                    if (row is ISerializable) {
                        Serializer.WriteAttributes(this, row);
                        Serializer.WriteChildren(this, row);
                        ((ISerializable)row).Write(this);
                    } else if (row is IList) {
                        // saCurrent is unchanged here, so the nested call reuses the same list
                        // settings, whose saveType again overrides this argument when present.
                        SerializeAttribute attr = ReflectUti.Attribute<SerializeAttribute>(row.GetType());
                        WriteData((IList)row, attr == null || attr.saveType);
                    }
                    else if (row is IDictionary) {
                        SerializeAttribute attr = ReflectUti.Attribute<SerializeAttribute>(row.GetType());
                        WriteData((IDictionary)row, attr == null || attr.saveType);
                    }
                    else if (Serializer.IsAttribute(row.GetType())) { 
                        WriteAttribute(null, "_value", row, null);
                    } else{
                        // Any other row has its members written through the object path.
                        WriteData(row);
                    }

                    writer.WriteEndElement();
                }
            }
        }


        /// <summary>
        /// excepts is passed on only for plain objects; collections ignore it.
        /// </summary>
        private void WriteData(object o, string excepts = null) {
            if (o is IDictionary) {
                SerializeAttribute attr = ReflectUti.Attribute<SerializeAttribute>(o.GetType());
                WriteData((IDictionary)o, attr == null || attr.saveType);
            } else if (o is IList) {
                SerializeAttribute attr = ReflectUti.Attribute<SerializeAttribute>(o.GetType());
                WriteData((IList)o, attr == null || attr.saveType);
            } else {
                Serializer.WriteAttributes(this, o, excepts);
                Serializer.WriteChildren(this, o);
            }
        }

        /// <summary>
        /// Converts value to text by its runtime type, tested in this order. It returns false and
        /// writes nothing when a helper reports the value as null, and throws when name or value is
        /// null or no text results.
        /// </summary>
        public bool WriteAttribute(MemberInfo mi, string name, object value, SerializeAttribute attr) {
            if (name == null || value == null)
                throw new Exception("CSerializeXMLWriter.WriteAttribute : " + name + " should be set");
            string str = null;
            if (value is bool) {
                bool buf = (bool)value;
                str = buf == true ? Sound.XmlTRUE : Sound.XmlFALSE;
            } else if (value is int) {
                int buf = (int)value;
                if (Defs.IsNull(buf)) return false;
                str = buf.ToString();
            } else if (value is long) {
                long buf = (long)value;
                if (Defs.IsNull(buf)) return false;
                str = buf.ToString();
            } else if (value is double) {
                double buf = (double)value;
                if (Defs.IsNull(buf)) return false;
                // Rounding applies only when attr is given and its decimals are set, and it
                // happens before formatting.
                if (attr != null)
                    if (attr.decimals.HasValue)
                        buf = MathUti.Round(buf, attr.decimals.Value);
                str = CultureUti.ToStringUSA(buf);
            } else if (value is decimal) {
                decimal buf = (decimal)value;
                if (Defs.IsNull(buf)) return false;
                if (attr != null)
                    if (attr.decimals.HasValue)
                        buf = MathUti.Round(buf, attr.decimals.Value);
                // A decimal equal to (decimal)Defs.Null after rounding leaves str null, which
                // reaches the exception below instead of returning false.
                if (buf != (decimal)Defs.Null)
                    str = CultureUti.ToStringUSA(buf);
            } else if (value is float) {
                float buf = (float)value;
                if (Defs.IsNull(buf)) return false;

                if (attr != null)
                    if (attr.decimals.HasValue)
                        buf = MathUti.Round(buf, attr.decimals.Value);

                if (buf != (float)Defs.Null)
                    str = CultureUti.ToStringUSA(buf);
            } else if (value is string) {
                string buf = (string)value;
                if (StringUti.IsNull(buf)) return false;
                str = buf;
            } else if (value is DateTime) {
                DateTime buf = (DateTime)value;
                if (DateTimeUti.IsNull(buf)) return false;
                // Only Utc values use Utc mode; Local and Unspecified values are both written in
                // Local mode.
                str = XmlConvert.ToString(buf, buf.Kind == DateTimeKind.Utc ? XmlDateTimeSerializationMode.Utc : XmlDateTimeSerializationMode.Local);
            } else if (value is TimeSpan) {
                TimeSpan buf = (TimeSpan)value;
                if (TimeSpanUti.IsNull(buf)) return false;
                str = XmlConvert.ToString(buf);
            } else if (value is Color) {
                Color buf = (Color)value;
                if (ColorUti.IsNull(buf)) return false;
                str = ColorUti.ToHtml(buf);
            } else if (value is Point) {
                Point buf = (Point)value;
                // Point has no null check; (3,4) gives "3,4".
                str = buf.X.ToString() + "," + buf.Y.ToString();
            } else if (value is Rectangle) {
                Rectangle buf = (Rectangle)value;
                // Written as left, top, right, bottom, not as width and height: X=10, Y=20,
                // Width=30, Height=40 gives "10,20,40,60".
                str = buf.X.ToString() + "," + buf.Y.ToString() + "," + (buf.X + buf.Width).ToString() + "," + (buf.Y + buf.Height).ToString();
            } else if (value is Enum) {
                string buf = ReflectUti.ToName((Enum)value);
                if (StringUti.IsNull(buf)) return false;
                str = buf;
            } else if (value is ISerializableAsValue) {
                string buf = ((ISerializableAsValue)value).SerializableValue;
                if (StringUti.IsNull(buf)) return false;
                str = buf;
            } else {
                // The fallback uses ReflectUti.Serialize only when the member's own
                // SerializeAttribute sets nativeSerializer; otherwise StoreHelper converts by
                // type.
                if (mi != null && ReflectUti.HasAttribute<SerializeAttribute>(mi) && ReflectUti.Attribute<SerializeAttribute>(mi).nativeSerializer) {
                    str = ReflectUti.Serialize(value);
                } else
                str = StoreHelper.ToAttributeValueByType(value.GetType(), value);
            }

            // Reached when a converter returns null, or when a rounded decimal or float equals the
            // Defs.Null value.
            if (str == null)
                throw new Exception("CSerializeXMLWriter.WriteAttribute : " + name + " is cannot serialized");
            writer.WriteStartAttribute(name);
            writer.WriteValue(str);
            writer.WriteEndAttribute();
            return true;
        }

        /// <summary>
        /// Writes only string data, as is; null or any other type returns false and writes nothing.
        /// </summary>
        public bool WriteAttribute(string name, object data) {
            string value = data as string;
            if (data == null || value == null) return false;
            writer.WriteStartAttribute(name);
            writer.WriteValue(value);
            writer.WriteEndAttribute();
            return true;
        }

        /// <summary>
        /// Writes the text as a CDATA section inside whatever element is currently open.
        /// </summary>
        public void WriteContent(string content) {
            writer.WriteCData(content);
        }

        /// <summary>
        /// Wraps the CDATA content in its own named element.
        /// </summary>
        public void WriteContent(string name, string content) {
            writer.WriteStartElement(name);
            WriteContent(content);
            writer.WriteEndElement();
        }

    }

}
