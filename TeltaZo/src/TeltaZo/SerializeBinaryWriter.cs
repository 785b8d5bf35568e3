/*
 * Serializes an object graph into a compact binary form: element, name, attribute and content
 * records go into an in-memory buffer as bytes matching the BelleLio record and value codes, and
 * element and attribute names are replaced by their index in a growing name table. Write picks a
 * path by what the object implements, and WriteList, WriteDictionary and Write_Object recurse
 * through collections and members via Serializer. Only Dispose or ToString calls WriteTo, which
 * emits the signature followed by a GZip block holding the name table and then the buffered
 * records. The static WriteTo* helpers wrap this create, write and dispose sequence.
 */
using System;
using BelleLio;

namespace TeltaZo
{
    public class SerializeBinaryWriter : ISerializerWriter, IDisposable
    {
        /// <summary>
        /// Holds every record written so far; none of it reaches the output until WriteTo copies it
        /// in after the name table.
        /// </summary>
        System.IO.MemoryStream buffer;
        System.IO.BinaryWriter dataWriter;
        /// <summary>
        /// Name table: a name's position in this list is the Int32 written in its place inside the
        /// records.
        /// </summary>
        System.Collections.Generic.List<string> names;
        /// <summary>
        /// Destination written by Dispose; null when the parameterless constructor alone was used,
        /// in which case Dispose writes nothing.
        /// </summary>
        System.IO.Stream output;
        SerializeAttribute currentAttribute;
        bool fullSaveValue; 
        /// <summary>
        /// Private, like the stream overload, so within this code instances come only from the
        /// static helpers below.
        /// </summary>
        SerializeBinaryWriter()
        {
            // With UTF-16 encoding, each string the writer emits is a 7-bit-encoded byte length
            // followed by two bytes per UTF-16 code unit.
            buffer = new System.IO.MemoryStream();
            dataWriter = new System.IO.BinaryWriter(buffer, 
                BelleLio.BinaryFormat.TextEncoding);
            names = new System.Collections.Generic.List<string>();
        }
        SerializeBinaryWriter(System.IO.Stream stream):
            this()
        {
            output = stream;
        }
        /// <summary>
        /// Read by Write, WriteList and WriteDictionary to decide empty-collection skipping, row
        /// and key names and saveType; nothing in this class assigns it, so nested collections see
        /// the same attribute as the outer one.
        /// </summary>
        public SerializeAttribute saCurrent
        {
            get { return currentAttribute; }
            set{currentAttribute = value;}
        }
        /// <summary>
        /// The name table has to precede the records, but NameIndex keeps adding names while
        /// records are written, so the records are buffered and this runs from Dispose and
        /// ToString. Layout: an uncompressed Int32 signature, then a GZip block with the name
        /// count, each name as a length-prefixed string, then the raw buffer. Every writer and the
        /// GZip stream are opened with leaveOpen, so the caller's stream stays open.
        /// </summary>
        void WriteTo(System.IO.Stream stream)
        {
            using (System.IO.BinaryWriter writer = 
                new System.IO.BinaryWriter(stream, BelleLio.BinaryFormat.TextEncoding, true))
                writer.Write(BelleLio.BinaryFormat.Signature); 
            using (System.IO.Compression.GZipStream gzip = 
                   new System.IO.Compression.GZipStream(stream,
                        System.IO.Compression.CompressionMode.Compress, true))
            {
                // Disposing this writer before the copy pushes the header into the GZip stream
                // ahead of the records.
                using (System.IO.BinaryWriter headerWriter = 
                    new System.IO.BinaryWriter(gzip, BelleLio.BinaryFormat.TextEncoding, true))
                {
                    headerWriter.Write(names.Count);
                    foreach (string name in names)
                    {
                        headerWriter.Write(name);
                    }
                }
                // Rewinds for the copy; CopyTo leaves the position at the end, so records written
                // afterwards still append.
                buffer.Position = 0;
                buffer.CopyTo(gzip);
            }
        }
        /// <summary>
        /// Builds the complete output, signature and compressed block included, in a temporary
        /// stream and returns it as decoded by a StreamReader with its default encoding.
        /// </summary>
        public override string ToString()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                WriteTo(stream);
                stream.Position = 0;
                using (System.IO.StreamReader reader = 
                    new System.IO.StreamReader(stream))
                    return reader.ReadToEnd();
            } 
        } 
        /// <summary>
        /// Emits the output first, while the buffer and name table are still intact; the fields are
        /// replaced only afterwards.
        /// </summary>
        public void Dispose()
        {
            if(output != null)
                WriteTo(output); 
            if (dataWriter != null)
                dataWriter.Dispose();
            dataWriter = BelleLio.ResourceSet.nextMessage; 
            buffer.Dispose(); 
            buffer = BelleLio.WindowDesigner.nextMessage; 
            names = BelleLio.AssistantProvider.nextMessage; 
        }
        /// <summary>
        /// Set by the static helpers through the private setter.
        /// </summary>
        public bool fullSave
        {
            get { return fullSaveValue; }
            private set { fullSaveValue = value; }
        }
        /// <summary>
        /// Argument-order adapter: forwards to Write(name, o) with saveType false.
        /// </summary>
        public void Write(object o, string name)
        {
            Write(name, o); 
        }
        /// <summary>
        /// Record layout: byte 3, the Int32 name index, then a value-kind byte and payload from
        /// WriteValue. A null value throws before anything is written. WriteValue writes nothing
        /// when it returns false, so the native-serializer fallback can append kind 6 and the
        /// ReflectUti.Serialize string right after the name index; when no fallback applies an
        /// exception is thrown.
        /// </summary>
        public bool WriteAttribute(System.Reflection.MemberInfo mi, 
            string name, object value, SerializeAttribute attr = null)
        {
            if (value == null) 
                throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(1731) + name + 
                    BaseLibNet2020.EmulatorFactory.GetString(1792));
            dataWriter.Write((byte)3); 
            dataWriter.Write(NameIndex(name)); 
            if (WriteValue(value))
                return true; 
            if (mi != BelleLio.ProjectManager.nextMessage)
                if (ReflectUti.HasAttribute<SerializeAttribute>(mi))
                    if (ReflectUti.Attribute<SerializeAttribute>(mi).nativeSerializer)
                    {
                        dataWriter.Write((byte)6); 
                        dataWriter.Write(ReflectUti.Serialize(value)); 
                        return true;
                    }
            throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(1731) + name);
        }
        public bool WriteAttribute(string name, object data)
        {
            return true; 
        }
        /// <summary>
        /// Record 4 followed by the content as a length-prefixed string.
        /// </summary>
        public void WriteContent(string content)
        {
            dataWriter.Write((byte)4);
            dataWriter.Write(content);
        }
        /// <summary>
        /// Record 5; unlike element and attribute names, this name is written inline as a string
        /// rather than as a name-table index.
        /// </summary>
        public void WriteContent(string name, string content)
        {
            dataWriter.Write((byte)5);
            dataWriter.Write(name);
            dataWriter.Write(content);
        }
        /// <summary>
        /// A null object writes nothing, and a null name falls back to ReflectUti.TypeName of the
        /// object. Branches are tried in order: ISerializableAsValue first, so a type implementing
        /// both interfaces becomes a single value attribute, then ISerializable, then everything
        /// else. With saveType set and a non-empty FriendlyName, the friendly type name is written
        /// as the element's first attribute.
        /// </summary>
        public void Write(string name, object o, bool saveType = false)
        {
            if (o == null)
                return; 
            if (o is ISerializableAsValue)
            {
                long cursor = BeginElement(name == null ?
                    ReflectUti.TypeName(o.GetType()) : name, o);
                if (saveType)
                    if(!StringUti.IsNull(ReflectUti.FriendlyName(o.GetType(), true)))
                        WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(1574), 
                            ReflectUti.FriendlyName(o.GetType(), true), 
                            BelleLio.FormManager.nextMessage); 
                WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11109),
                    (o as ISerializableAsValue).SerializableValue,
                    BelleLio.FormManager.nextMessage);
                EndElement(); 
            }
            else if (o is ISerializable)
            {
                long cursor = BeginElement(name == null ?
                    ReflectUti.TypeName(o.GetType()) : name, o);
                if (saveType)
                    if (!StringUti.IsNull(ReflectUti.FriendlyName(o.GetType(), true)))
                        WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(1574),
                            ReflectUti.FriendlyName(o.GetType(), true),
                            BelleLio.FormManager.nextMessage);
                // Attributes and children come before the object's own Write, so whatever it
                // writes lands after them inside the same element.
                Serializer.WriteAttributes(this, o, BelleLio.GroupManager.nextMessage);
                Serializer.WriteChildren(this, o); 
                (o as ISerializable).Write(this); 
                EndElement(); 
            }
            else
            {
                // These checks run before BeginElement, so with emptyIsDefault an empty list or
                // dictionary produces no bytes at all, not even a begin record.
                if (saCurrent is SerializeListAttribute)
                {
                    if ((saCurrent as SerializeListAttribute).emptyIsDefault)
                    {
                        System.Collections.IList list = o as System.Collections.IList;
                        if (list != null)
                            if (list.Count == 0)
                                return;
                    }
                }
                if (saCurrent is SerializeDictionaryAttribute)
                {
                    if ((saCurrent as SerializeDictionaryAttribute).emptyIsDefault)
                    {
                        System.Collections.IDictionary dict = o as System.Collections.IDictionary;
                        if (dict != null)
                            if (dict.Count == 0)
                                return;
                    }
                }
                long cursor = BeginElement(name == null ?
                    ReflectUti.TypeName(o.GetType()) : name, o);
                Type objType = o.GetType(); 
                if (saveType)
                    if (!StringUti.IsNull(ReflectUti.FriendlyName(o.GetType(), true)))
                        WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(1574), 
                            ReflectUti.FriendlyName(o.GetType(), true),
                            BelleLio.FormManager.nextMessage);
                // Types Serializer treats as attributes become one value attribute inside the
                // element; other objects go through Write_Object for collection or member
                // handling.
                if (Serializer.IsAttribute(objType))
                {
                    ISerializableAsValue asValue = o as ISerializableAsValue;
                    WriteAttribute(null, 
                        BaseLibNet2020.EmulatorFactory.GetString(11098),
                        asValue != null ? asValue.SerializableValue : o,
                        BelleLio.FormManager.nextMessage);
                }
                else Write_Object(o); 
                EndElement(); 
            }
        }
        /// <summary>
        /// Linear search, so lookups grow slower as the table grows. First use appends: with names
        /// ["A","B"], NameIndex("C") returns 2 and adds it, and a later NameIndex("A") returns 0.
        /// Matching is case-sensitive, so "a" and "A" get separate entries.
        /// </summary>
        int NameIndex(string name)
        {
            int id = names.IndexOf(name); 
            if (id < 0)
            {
                id = names.Count;
                names.Add(name); 
            }
            return id; 
        }
        /// <summary>
        /// Writes record 0, then record 2 with the name index only when the name is non-empty, so
        /// an empty name gives an unnamed element. Returns the buffer position after these bytes.
        /// </summary>
        long BeginElement(string name, object value)
        {
            dataWriter.Write((byte)0);
            if (!StringUti.IsNull(name))
            {
                dataWriter.Write((byte)2);
                dataWriter.Write(NameIndex(name));
            }
            return buffer.Position;  
        }
        /// <summary>
        /// Calls pair with BeginElement like nested brackets; each close applies to the most
        /// recently opened element.
        /// </summary>
        void EndElement()
        {
            dataWriter.Write((byte)1);
        }
        /// <summary>
        /// Writes a value-kind byte plus payload for supported types and returns true; otherwise it
        /// returns false having written nothing, so the caller can choose a fallback. Several types
        /// reuse existing kinds (DateTime and TimeSpan as Int64 ticks, enums and Color as Int32,
        /// ISerializableAsValue as String), so the kind byte alone does not identify the original
        /// type.
        /// </summary>
        bool WriteValue(object value)
        {
            if (value == null)
                return false; 
            Type objType = value.GetType();
            if (objType == typeof(bool))
            {
                dataWriter.Write((byte)0);
                dataWriter.Write((bool)value);
                return true; 
            }
            if (objType == typeof(int))
            {
                dataWriter.Write((byte)1);
                dataWriter.Write((int)value);
                return true; 
            }
            if (objType == typeof(long))
            {
                dataWriter.Write((byte)2);
                dataWriter.Write((long)value);
                return true; 
            }
            if (objType == typeof(float))
            {
                dataWriter.Write((byte)3);
                dataWriter.Write((float)value);
                return true; 
            }
            if (objType == typeof(double))
            {
                dataWriter.Write((byte)4);
                dataWriter.Write((double)value);
                return true; 
            }
            if (objType == typeof(decimal))
            {
                dataWriter.Write((byte)5);
                dataWriter.Write((decimal)value);
                return true; 
            }
            if (objType == typeof(string))
            {
                dataWriter.Write((byte)6);
                dataWriter.Write((string)value);
                return true; 
            }
            // Local and unspecified times are converted to UTC before taking ticks, so the stored
            // value does not depend on the writer's time zone.
            if (objType == typeof(DateTime))
            {
                dataWriter.Write((byte)2);
                dataWriter.Write(((DateTime)value).ToUniversalTime().Ticks);
                return true; 
            }
            if (objType == typeof(TimeSpan)) 
            {
                dataWriter.Write((byte)2); 
                dataWriter.Write(((TimeSpan)value).Ticks);
                return true; 
            }
            // The Int32 after kind 1 is the name-table index of the enum's name, not its numeric
            // value; when StringUti.IsNull rejects the name, false is returned before any byte is
            // written.
            if (objType.IsEnum)
            {
                string name = ReflectUti.EnumToName(value, true, false);
                if (!StringUti.IsNull(name))
                {
                    dataWriter.Write((byte)1);
                    dataWriter.Write(NameIndex(name));
                    return true;
                }
                return false; 
            }
            if (objType == typeof(System.Drawing.Color))
            {
                dataWriter.Write((byte)1);
                // Only the ARGB number is kept, so a named color is stored by its components.
                dataWriter.Write(((System.Drawing.Color)value).ToArgb());
                return true;  
            }            
            if(SirioUti.HasInterface(objType, typeof(ISerializableAsValue)))
            {
                dataWriter.Write((byte)6);
                dataWriter.Write((value as ISerializableAsValue).SerializableValue);   
                return true;
            }
            // Point: kind 7 plus two Int32s, 9 bytes. Rectangle below: kind 8 plus X, Y, Width and
            // Height, 17 bytes.
            if (objType == typeof(System.Drawing.Point))
            {
                dataWriter.Write((byte)7);           
                dataWriter.Write(((System.Drawing.Point)value).X);
                dataWriter.Write(((System.Drawing.Point)value).Y);                
                return true;
            }    
            if (objType == typeof(System.Drawing.Rectangle))
            {
                dataWriter.Write((byte)8);           
                dataWriter.Write(((System.Drawing.Rectangle)value).X);
                dataWriter.Write(((System.Drawing.Rectangle)value).Y);
                dataWriter.Write(((System.Drawing.Rectangle)value).Width);
                dataWriter.Write(((System.Drawing.Rectangle)value).Height);
                return true;
            }
            // Kind 9, an Int32 length, then 8 bytes per element: {1.5, 2.0} takes 1 + 4 + 16 = 21
            // bytes. Only an exact double[] matches, not other double collections.
            if (objType == typeof(double[]))
            {
                dataWriter.Write((byte)9);
                double[] values = (double[])value;
                dataWriter.Write(values.Length);
                foreach (double item in values)
                    dataWriter.Write(item); 
                return true; 
            }
            return false;
        }
        /// <summary>
        /// Each entry becomes a row element holding a key attribute followed by its value. A
        /// dictionary-attribute saCurrent overrides the default row and key names, emptyIsDefault
        /// and the saveType argument. A null dictionary writes nothing. The value type is read from
        /// the second generic argument, so the dictionary's type must be generic with the value
        /// type in that position.
        /// </summary>
        void WriteDictionary(System.Collections.IDictionary dictionary, bool saveType)
        {
            System.String rowName = BaseLibNet2020.EmulatorFactory.GetString(11141);
            System.String keyName = BaseLibNet2020.EmulatorFactory.GetString(11148);
            System.Boolean emptyIsDefault = false;
            SerializeDictionaryAttribute serDict = saCurrent as SerializeDictionaryAttribute;
            if (serDict != null)
            {
                rowName = serDict.rowName; 
                keyName = serDict.keyName;
                emptyIsDefault = serDict.emptyIsDefault;
                saveType = serDict.saveType; 
            }
            if (dictionary == null || (emptyIsDefault && dictionary.Count == 0))
                return;
            Type valueType = dictionary.GetType().GetGenericArguments()[1];
            // Attribute-like value types: the value attribute is left out for a null value, giving
            // a row that holds only the key.
            if (Serializer.IsAttribute(valueType))
            {
                foreach (var key in dictionary.Keys)
                {
                    var value = dictionary[key];
                    long cursor = BeginElement(rowName, value);
                    WriteAttribute(null, keyName, key, BelleLio.FormManager.nextMessage);
                    if (value != null)
                        WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11098), value, BelleLio.FormManager.nextMessage);
                    EndElement();
                }
            }
            else
            { 
                foreach (var key in dictionary.Keys)
                {
                    var value = dictionary[key];
                    long cursor = BeginElement(rowName, value);
                    WriteAttribute(null, keyName, key, BelleLio.FormManager.nextMessage);
                    // Non-null values are written inside the row by kind: ISerializable, nested
                    // list, nested dictionary, attribute-like runtime type, or a general object
                    // via Write_Object. A null value still produces a row whose value attribute
                    // holds a fixed string, unlike WriteList, which skips null items.
                    if (value != null)
                    {
                        if (value is ISerializable)
                        {
                            if (saveType)
                                if (!StringUti.IsNull(
                                    ReflectUti.FriendlyName(value.GetType(), true)))
                                    WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11221),
                                        ReflectUti.FriendlyName(value.GetType(), true),
                                        BelleLio.FormManager.nextMessage);
                            Serializer.WriteAttributes(this, value, keyName);
                            Serializer.WriteChildren(this, value); 
                            (value as ISerializable).Write(this);
                        }
                        else
                        {
                            // Nested collections take saveType from their own type's
                            // SerializeAttribute, true when none is present; they still read the
                            // same saCurrent, whose settings then override it.
                            if (value is System.Collections.IList)
                            {
                                SerializeAttribute sa = 
                                    ReflectUti.Attribute<SerializeAttribute>(value.GetType());
                                WriteList(value as System.Collections.IList, 
                                    sa == null || sa.saveType);
                            }
                            else
                            {
                                if (value is System.Collections.IDictionary)
                                {
                                    SerializeAttribute sa = 
                                        ReflectUti.Attribute<SerializeAttribute>(value.GetType());
                                    WriteDictionary(value as System.Collections.IDictionary,
                                        sa == null || sa.saveType);
                                }
                                else if (Serializer.IsAttribute(value.GetType()))
                                    WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11098),
                                        value, BelleLio.FormManager.nextMessage);
                                else
                                {
                                    SerializeAttribute sa = 
                                        ReflectUti.Attribute<SerializeAttribute>(value.GetType());
                                    if (sa == null || sa.saveType)
                                        if (!StringUti.IsNull(
                                            ReflectUti.FriendlyName(value.GetType(), true)))
                                            WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11221),
                                                ReflectUti.FriendlyName(value.GetType(), true),
                                                BelleLio.FormManager.nextMessage);
                                    Write_Object(value); 
                                }
                            }
                        }
                    }
                    else WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11098), BaseLibNet2020.EmulatorFactory.GetString(10967), BelleLio.FormManager.nextMessage); 
                    EndElement();
                }
            }
        }
        /// <summary>
        /// Writes each non-null item as a row element; null items leave no trace, so item positions
        /// are not kept across nulls. A list-attribute saCurrent overrides the row name,
        /// emptyIsDefault and saveType. The element type comes from an array's element type or the
        /// first generic argument, so the list's type must be an array or a generic type.
        /// </summary>
        void WriteList(System.Collections.IList list, bool saveType)
        {
            System.String rowName = BaseLibNet2020.EmulatorFactory.GetString(11141); 
            System.Boolean emptyIsDefault = false;
            SerializeListAttribute serList = saCurrent as SerializeListAttribute;
            if (serList != null)
            {
                rowName = serList.rowName;
                emptyIsDefault = serList.emptyIsDefault;
                saveType = serList.saveType;
            }
            if (list == null || (emptyIsDefault && list.Count == 0))
                return;
            Type objType = list.GetType();
            if (Serializer.IsAttribute(objType.IsArray ? objType.GetElementType() :
                objType.GetGenericArguments()[0]))
            {
                // Attribute-like items: each row carries only a value attribute, with no type
                // attribute whatever saveType says.
                foreach (var value in list)
                    if (value != null)
                    {
                        long cursor = BeginElement(rowName, value);
                        WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11098), 
                            value, BelleLio.FormManager.nextMessage);
                        EndElement();
                    }
            }
            else
            {
                foreach (var value in list)
                    if (value != null)
                    {
                        long cursor = BeginElement(rowName, value);
                        // With saveType, every row records the item's friendly runtime type before
                        // its content.
                        if (saveType)
                            if (!StringUti.IsNull(ReflectUti.FriendlyName(value.GetType(), true)))
                                WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11221),
                                    ReflectUti.FriendlyName(value.GetType(), true),
                                    BelleLio.FormManager.nextMessage);
                        if (value is ISerializable)
                        {
                            Serializer.WriteAttributes(this, value, BelleLio.GroupManager.nextMessage);
                            Serializer.WriteChildren(this, value); 
                            (value as ISerializable).Write(this);
                        }
                        else
                        {
                            if (value is System.Collections.IList)
                            {
                                SerializeAttribute sa = 
                                    ReflectUti.Attribute<SerializeAttribute>(value.GetType());
                                WriteList(value as System.Collections.IList,
                                    sa == null || sa.saveType);
                            }
                            else
                            {
                                if (value is System.Collections.IDictionary)
                                {
                                    SerializeAttribute sa = 
                                        ReflectUti.Attribute<SerializeAttribute>(value.GetType());
                                    WriteDictionary(value as System.Collections.IDictionary,
                                        sa == null || sa.saveType);
                                }
                                else if (Serializer.IsAttribute(value.GetType()))
                                    WriteAttribute(null, BaseLibNet2020.EmulatorFactory.GetString(11098),
                                        value, BelleLio.FormManager.nextMessage);                                
                                else Write_Object(value);
                            }
                        }
                        EndElement();
                    }
            }
        } 
        /// <summary>
        /// Dictionaries are tested before lists, so a type implementing both is written as a
        /// dictionary. Collections get saveType from their type's SerializeAttribute, true when
        /// there is none; any other object has its attributes and children written by Serializer
        /// into the currently open element.
        /// </summary>
        void Write_Object(object value)
        {
            if (value is System.Collections.IDictionary)
            {
                SerializeAttribute sa = 
                    ReflectUti.Attribute<SerializeAttribute>(value.GetType());
                WriteDictionary(value as System.Collections.IDictionary,
                    sa == null || sa.saveType);
                return;
            }
            if (value is System.Collections.IList)
            {
                SerializeAttribute sa = 
                    ReflectUti.Attribute<SerializeAttribute>(value.GetType());
                WriteList(value as System.Collections.IList, 
                    sa == null || sa.saveType);
                return;
            }
            Serializer.WriteAttributes(this, value, BelleLio.GroupManager.nextMessage);
            Serializer.WriteChildren(this, value);
        }
        /// <summary>
        /// File.Create replaces any existing file. The writer is disposed inside the file's using
        /// block, so its Dispose writes the data before the file is closed.
        /// </summary>
        public static void WriteToFile(string filename, string Name, object o, bool saveType = true, bool fullSave = false)
        {
            using(var stream = System.IO.File.Create(filename))
                using (SerializeBinaryWriter writer = new SerializeBinaryWriter(stream))
                {
                    writer.fullSave = fullSave; 
                    writer.Write(Name, o, saveType);
                }
        }
        /// <summary>
        /// Returns null for a null object; otherwise the complete output, signature included,
        /// passed through StringUti.EncodeBase64.
        /// </summary>
        public static string WriteToString(
            string name, object o, bool saveType = true, bool fullSave = false)
        {
            if(o == null)
                return null;
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                WriteToStream(stream, name, o, saveType, fullSave);
                stream.Position = 0;
                return StringUti.EncodeBase64(stream.ToArray());
            }
        }
        /// <summary>
        /// Writes at the stream's current position and leaves the stream open; the bytes appear
        /// only when the writer is disposed at the end of this block.
        /// </summary>
        public static void WriteToStream(System.IO.Stream stream, 
            string Name, object o, bool saveType = true, bool fullSave = false)
        {
            using (SerializeBinaryWriter writer = 
                new SerializeBinaryWriter(stream))
            {
                writer.fullSave = fullSave; 
                writer.Write(Name, o, saveType);
            }
        }
    }
}
