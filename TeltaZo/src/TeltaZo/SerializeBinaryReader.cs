/*
 * Loads a binary serialized object tree and fills objects from it. The constructor checks a 32-bit
 * signature, then reads a GZip body into memory in one pass: first a string table, then a nested
 * tree of containers. All later reads work on that in-memory tree through a stack, whose top is
 * the current container. Children, readList and readDictionary push a child, read it, then pop it.
 * Objects are created through parameterless constructors, and a type name stored in a container
 * can swap in a compatible subtype. The static ReadFrom* helpers build a reader over a file, a
 * stream or a base64 string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace TeltaZo
{
	public class SerializeBinaryReader : ISerializerReader, System.IDisposable
	{
		private Stream _stream;

		/// <summary>
		/// Only readList and readDictionary read this here; they cast it to choose the row and key
		/// names and fall back to defaults when the cast gives null.
		/// </summary>
		public SerializeAttribute saCurrent { get; set; }

		/// <summary>
		/// String table from the stream header; Name records, attribute names and enum values are
		/// stored as Int32 indices into this list.
		/// </summary>
		private List<string> _aNames = new List<string>();
		/// <summary>
		/// The constructor pushes the root and never pops it, so Peek through aContainer succeeds
		/// for the reader's whole life.
		/// </summary>
		private Stack<ActivatorSerializer> _aContainerStack = new Stack<ActivatorSerializer>();

		private SerializeBinaryReader(Stream stream)
		{
			this._stream = stream;

			// leaveOpen is true so the same stream can be wrapped by the GZip decompressor next;
			// the 4-byte signature sits uncompressed before the compressed body.
			using (var check = new BinaryReader(stream, BelleLio.BinaryFormat.TextEncoding, true))
			{
				var signature = check.ReadInt32();

				if (signature != BelleLio.BinaryFormat.Signature)
				{
					throw new Exception(Define.Res("unknown_format"));
				}
			}

			// The whole tree is read inside this block, so nothing reads the stream after the
			// decompressor is disposed.
			using (var baseStream = new GZipStream(stream, CompressionMode.Decompress, true))
			using (var binaryReader = new BinaryReader(baseStream, BelleLio.BinaryFormat.TextEncoding, true))
			{
				// A count followed by that many length-prefixed strings; with a count of zero, any
				// later index into _aNames throws ArgumentOutOfRangeException.
				var strings = binaryReader.ReadInt32();

				for (var idx = 0; idx < strings; idx++)
				{
					this._aNames.Add(binaryReader.ReadString());
				}

				// The body must open with a Begin record, which becomes the root container.
				if (readRecordKind(binaryReader) != BelleLio.BinaryFormat.RecordKind.Begin)
				{
					throw new Exception(Define.Res("unknown_container"));
				}

				var Container = readContainer(binaryReader);

				this._aContainerStack.Push(Container);
			}
		}

		/// <summary>
		/// A lazy iterator: each child is pushed before it is yielded and popped only when the
		/// caller asks for the next item, so the caller must read a child while it is current.
		/// </summary>
		public IEnumerable<SerializableChildDef> Children
		{
			get
			{
				var Container = this._aContainerStack.Peek();

				foreach (var child in Container.Containers)
				{
					this._aContainerStack.Push(child);

					yield return new SerializableChildDef
					{
						Name = child.Name,
						Reader = this
					};

					this._aContainerStack.Pop();
				}
			}
		}

		public IEnumerable<String> AttributeNames
		{
			// Names of the current container's attributes, in dictionary order.
			get { return this.aContainer.Aspects.Keys; }
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Only the name is checked; the type argument plays no part in the result.
		/// </summary>
		public bool HasAttribute(String name, Type type)
		{
			var Aspect = this.aContainer.Aspects;

			if (!Aspect.ContainsKey(name))
			{
				return false;
			}

			return true;
		}

		public List<Object> Read()
		{
			throw new NotImplementedException();
		}

		public object Read(String Name)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The name argument is not compared here. A type name stored in the current container
		/// replaces the requested type when it resolves and is assignable to it, so a requested
		/// base class can yield a stored derived class.
		/// </summary>
		public object Read(String name, Type type)
		{
			var temp = null as object;

			var tType = tryAttribJsonischesType(this.aContainer);

			if (tType != null && (type == null || type.IsAssignableFrom(tType)))
			{
				type = tType;
			}

			// With no usable type, the result is null and no hooks or events run.
			if (type != null)
			{
				// createComponent gives null for abstract types and types without a parameterless
				// constructor; temp then stays null, but RaiseAfterLoad is still called with it.
				var o = createComponent(type);
				if (o != null)
				{
					var Before = o as ISerializeBeforeRead;
					if (Before != null)
					{
						Before.OnBeforeRead();
					}

					var Serialize = o as ISerializable;
					if (Serialize != null)
					{
						// Attributes and children are filled first, so the object's own Read sees
						// its members already populated.
						Serializer.ReadAttributes(this, o);
						Serializer.ReadChildren(this, o);

						Serialize.Read(this);
					}
					else if (type == (typeof(String)))
					{
						throw new NotImplementedException();
					}
					else
					{
						// Every other object goes through readObject, which handles dictionaries,
						// lists, value-like types and plain objects.
						this.readObject(o);
					}

					var After = o as ISerializeAfterRead;
					if (After != null)
					{
						After.OnAfterRead();
					}
				}

				temp = o;

				Serializer.RaiseAfterLoad(this, o);
			}

			return temp;
		}

		public object ReadAttribute(String name)
		{
			return null;
		}

		/// <summary>
		/// Stored values already carry the types that readValue produced, so each branch unboxes
		/// only on an exact type match. Otherwise it returns a default and does no conversion. For
		/// example, a stored Int32 5 requested as Int64 returns 0L.
		/// </summary>
		public object ReadAttribute(MemberInfo mi, String name, Type type)
		{
			var Aspect = this.aContainer.Aspects;

			if (!Aspect.ContainsKey(name))
			{
				return null;
			}

			try
			{
				var rawObject = Aspect[name].Value;

				// Requesting object returns the raw stored value unchanged.
				if (type == (typeof(object)))
				{
					return rawObject;
				}

				if (rawObject != null)
				{
					if (type == (typeof(Boolean)))
					{
						return rawObject is Boolean ? (Boolean)rawObject : default(Boolean);
					}
					else if (type == (typeof(Int32)))
					{
						return rawObject is Int32 ? (Int32)rawObject : default(Int32);
					}
					else if (type == (typeof(Int64)))
					{
						return rawObject is Int64 ? (Int64)rawObject : default(Int64);
					}
					else if (type == (typeof(Single)))
					{
						return rawObject is Single ? (Single)rawObject : default(Single);
					}
					else if (type == (typeof(Double)))
					{
						return rawObject is Double ? (Double)rawObject : default(Double);
					}
					else if (type == (typeof(Decimal)))
					{
						return rawObject is Decimal ? (Decimal)rawObject : default(Decimal);
					}
					else if (type == (typeof(String)))
					{
						return rawObject is String ? (String)rawObject : null;
					}
					else if (type == (typeof(DateTime)))
					{
						// DateTime is stored as Int64 ticks and read back with Utc kind.
						return rawObject is Int64 ? new DateTime((Int64)rawObject, DateTimeKind.Utc) : (DateTime)Defs.Null;
					}
					else if (type == (typeof(TimeSpan)))
					{
						return rawObject is Int64 ? TimeSpan.FromTicks((Int64)rawObject) : (TimeSpan)Defs.Null;
					}
					else if (type == (typeof(Color)))
					{
						// Color is stored as a packed ARGB Int32; any other stored kind gives
						// Black.
						return rawObject is Int32 ? Color.FromArgb((Int32)rawObject) : Color.Black;
					}
					else if (SirioUti.HasInterface(type, typeof(ISerializableAsValue)))
					{
						// The value is rebuilt from its stored string, with the before-read and
						// after-read hooks on either side of the assignment.
						var o = (ISerializableAsValue)createComponent(type);
						var Before = o as ISerializeBeforeRead;
						if (Before != null)
						{
							Before.OnBeforeRead();
						}

						o.SerializableValue = rawObject as String;

						var After = o as ISerializeAfterRead;
						if (After != null)
						{
							After.OnAfterRead();
						}

						return o;
					}
					else
					{
						if (mi != null)
						{
							// With nativeSerializer set on the member, the stored string goes to
							// ReflectUti.Deserialize, and the result is kept only if it is
							// assignable to the requested type.
							if (ReflectUti.HasAttribute<SerializeAttribute>(mi))
							{
								if (ReflectUti.Attribute<SerializeAttribute>(mi).nativeSerializer)
								{
									var o = ReflectUti.Deserialize(rawObject as String);
									return o != null && type.IsAssignableFrom(o.GetType()) ? o : null;
								}
							}
						}

						if (type == (typeof(Point)))
						{
							return rawObject is Point ? (Point)rawObject : new Point();
						}
						else if (type == (typeof(Rectangle)))
						{
							return rawObject is Rectangle ? (Rectangle)rawObject : new Rectangle();
						}
						else if (type.IsEnum)
						{
							// Enums are stored as an Int32 index into the string table; the name
							// found there is parsed into the enum. A non-Int32 value throws on the
							// cast and ends in the catch below.
							var value = _aNames[(Int32)rawObject];

							return ReflectUti.EnumFromName(type, value, false, false);
						}
						else if (type == (typeof(Double[])))
						{
							return rawObject as Double[];
						}
					}
				}
			}
			catch
			{
				// Any exception during conversion yields null, not the typed fallbacks below.
				return null;
			}

			// These fallbacks apply only once the name was found; a missing name has already
			// returned null, even for Int32.
			if (type == (typeof(Int32)))
			{
				return (Int32)Defs.Null;
			}
			else if (type == (typeof(Int64)))
			{
				return (Int64)Defs.Null;
			}
			else if (type == (typeof(double)))
			{
				return (double)Defs.Null;
			}

			return null;
		}

		/// <summary>
		/// cd is not used here; everything comes from the current container, which Children has
		/// pushed.
		/// </summary>
		public object ReadChild(SerializableChildDef cd, Type type)
		{
			var tType = tryAttribJsonischesType(this.aContainer);

			if (tType != null && (type == null || type.IsAssignableFrom(tType)))
			{
				type = tType;
			}

			// For attribute-like types, the stored value under the SerializeAttribute key is
			// returned as-is, with no type check; without that key, reading falls through to
			// object creation.
			if (Serializer.IsAttribute(type))
			{
				if (this.aContainer.Aspects.ContainsKey(BelleLio.FileStorageManifest.SerializeAttribute))
				{
					return this.aContainer.Aspects[BelleLio.FileStorageManifest.SerializeAttribute].Value;
				}
			}
			var o = createComponent(type);
			if (o == null)
			{
				return null;
			}

			var Before = o as ISerializeBeforeRead;
			if (Before != null)
			{
				Before.OnBeforeRead();
			}

			// Value-like objects take their string from the SerializableValue attribute when
			// present; otherwise the full attribute and child read runs.
			if (o is ISerializableAsValue && this.aContainer.Aspects.ContainsKey(BelleLio.FileStorageManifest.SerializableValue))
			{
				((ISerializableAsValue)o).SerializableValue = this.aContainer.Aspects[BelleLio.FileStorageManifest.SerializableValue].Value as String;
			}
			else
			{
				var Serialize = o as ISerializable;
				if (Serialize != null)
				{
					Serializer.ReadAttributes(this, o);
					Serializer.ReadChildren(this, o);

					Serialize.Read(this);
				}
				else
				{
					this.readObject(o);
				}
			}

			var After = o as ISerializeAfterRead;
			if (After != null)
			{
				After.OnAfterRead();
			}

			return o;
		}

		/// <summary>
		/// Fills an existing instance from the current container; null returns at once, and string,
		/// Int32, Int64, Double and Single instances throw NotImplementedException.
		/// </summary>
		public void ReadChild(SerializableChildDef cd, Object o)
		{
			if (o == null) { return; }

			var type = o.GetType();

			if (type == (typeof(String)))
			{
				throw new NotImplementedException();
			}
			else if (type == (typeof(Int32)))
			{
				throw new NotImplementedException();
			}
			else if (type == (typeof(Int64)))
			{
				throw new NotImplementedException();
			}
			else if (type == (typeof(Double)))
			{
				throw new NotImplementedException();
			}
			else if (type == (typeof(Single)))
			{
				throw new NotImplementedException();
			}

			var Before = o as ISerializeBeforeRead;
			if (Before != null)
			{
				Before.OnBeforeRead();
			}

			if (o is ISerializableAsValue && this.aContainer.Aspects.ContainsKey(BelleLio.FileStorageManifest.SerializableValue))
			{
				var asValue = (ISerializableAsValue)o;

				o = ReflectUti.Create(type);

				asValue.SerializableValue = this.aContainer.Aspects[BelleLio.FileStorageManifest.SerializableValue].Value as String;
			}
			else
			{
				var Serialize = o as ISerializable;
				if (Serialize != null)
				{
					Serializer.ReadAttributes(this, o);
					Serializer.ReadChildren(this, o);

					Serialize.Read(this);
				}
				else
				{
					this.readObject(o);
				}
			}

			var After = o as ISerializeAfterRead;
			if (After != null)
			{
				After.OnAfterRead();
			}

			return;
		}

		/// <summary>
		/// Both overloads return the current container's Content, which is null unless a Content
		/// record or a NamedContent entry set it.
		/// </summary>
		public String ReadContent(SerializableChildDef cd)
		{
			return this.aContainer.Content;
		}

		public String ReadContent()
		{
			return this.aContainer.Content;
		}

		private ActivatorSerializer aContainer
		{
			get { return _aContainerStack.Peek(); }
		}

		/// <summary>
		/// Fills an existing object from the root; unlike Read(name, type), a root name that
		/// differs from name throws.
		/// </summary>
		public void Read(String name, object o)
		{
			if (this.aContainer.Name != name)
			{
				throw new Exception(Define.Res("bad_name"));
			}

			var Before = o as ISerializeBeforeRead;
			if (Before != null)
			{
				Before.OnBeforeRead();
			}

			var Serialize = o as ISerializable;
			if (Serialize != null)
			{
				Serializer.ReadAttributes(this, o);
				Serializer.ReadChildren(this, o);


				Serialize.Read(this);
			}
			else
			{
				this.readObject(o);
			}

			var After = o as ISerializeAfterRead;
			if (After != null)
			{
				After.OnAfterRead();
			}
		}

		/// <summary>
		/// Each child container named like the row name holds one entry: its key comes from one
		/// attribute, with a second attribute name as fallback, and its value comes from a stored
		/// attribute or a nested object.
		/// </summary>
		private void readDictionary(IDictionary val)
		{
			if (val == null)
			{
				return;
			}

			var serializeDictionaryAttribute = saCurrent as SerializeDictionaryAttribute;

			var keyName = serializeDictionaryAttribute != null ? serializeDictionaryAttribute.rowName : BelleLio.FileStorageManifest.Text;
			var valueName = serializeDictionaryAttribute != null ? serializeDictionaryAttribute.keyName : BelleLio.FileStorageManifest.XmlnsXsi;

			// The runtime type of val must have at least two generic arguments, such as
			// Dictionary<K,V>; otherwise indexing the argument array throws.
			var keyType = val.GetType().GetGenericArguments()[0];
			var valueType = val.GetType().GetGenericArguments()[1];

			foreach (var item in this.aContainer.Containers)
			{
				if (item.Name == keyName)
				{
					this._aContainerStack.Push(item);

					try
					{
						var key = ReadAttribute(null, valueName, keyType) ?? ReadAttribute(null, BelleLio.FileStorageManifest.SimSansUnicode, keyType);
						var valueAttribute = ReadAttribute(null, BelleLio.FileStorageManifest.SerializeAttribute, valueType);
						// A value stored as a string equal to DependentNames counts as an explicit
						// null, so the entry gets a null value and no object is built.
						var valueBool = valueAttribute == null && BelleLio.FileStorageManifest.DependentNames == ReadAttribute(null, BelleLio.FileStorageManifest.SerializeAttribute, (typeof(String))) as String;
						if (valueAttribute == null && !valueBool)
						{
							// A stored type name can select a subtype for the value; an unresolved
							// or incompatible name falls back to the declared value type.
							var attributeTypeString = getAttribJsonType(this.aContainer);
							var valueType2 = !StringUti.IsNull(attributeTypeString) ? ReflectUti.FindType(attributeTypeString) : null;

							if (valueType2 == null || !valueType.IsAssignableFrom(valueType2))
							{
								valueType2 = valueType;
							}

							var value = createComponent(valueType2);
							if (value == null)
							{
								// continue inside try still runs the finally, so the pushed row is
								// popped and the entry is skipped.
								continue;
							}

							var Before = value as ISerializeBeforeRead;
							if (Before != null)
							{
								Before.OnBeforeRead();
							}

							var Serialize = value as ISerializable;
							if (Serialize != null)
							{
								Serializer.ReadAttributes(this, value);
								Serializer.ReadChildren(this, value);

								Serialize.Read(this);
							}
							else
							{
								this.readObject(value);
							}

							var After = value as ISerializeAfterRead;
							if (After != null)
							{
								After.OnAfterRead();
							}

							valueAttribute = value;
						}

						// Later rows with the same key overwrite earlier ones. If neither key
						// attribute exists, key is null, and a Dictionary indexer throws after the
						// finally pops.
						val[key] = valueAttribute;
					}
					finally
					{
						this._aContainerStack.Pop();
					}
				}
			}
		}

		/// <summary>
		/// The list is cleared first, then rebuilt from child containers whose name matches the row
		/// name, in stream order.
		/// </summary>
		private void readList(IList val)
		{
			String listName;
			var serializeListAttribute = saCurrent as SerializeListAttribute;

			listName = serializeListAttribute != null ? serializeListAttribute.rowName : BelleLio.FileStorageManifest.Text;
			val.Clear();
			var valueType = ReflectUti.GetImplementedType(val);

			// For attribute-like element types, each row adds its SerializeAttribute value; a row
			// without that attribute adds null.
			if (Serializer.IsAttribute(valueType))
			{
				foreach (var item in this.aContainer.Containers)
				{
					if (item.Name == listName)
					{
						this._aContainerStack.Push(item);

						try
						{
							val.Add(ReadAttribute(null, BelleLio.FileStorageManifest.SerializeAttribute, valueType));
						}
						finally
						{
							this._aContainerStack.Pop();
						}
					}
				}
			}
			else
			{
				foreach (var item in this.aContainer.Containers)
				{
					if (item.Name == listName)
					{
						this._aContainerStack.Push(item);

						try
						{

							var attributeTypeString = getAttribJsonType(this.aContainer);

							// A row is skipped when there is neither a stored type name nor a
							// known element type.
							if (!StringUti.IsNull(attributeTypeString) || valueType != null)
							{
								var valueType2 = StringUti.IsNull(attributeTypeString) ? valueType : ReflectUti.FindType(attributeTypeString);

								// A stored type that is not assignable to the element type skips
								// the row, unlike readDictionary, which falls back to the declared
								// type.
								if (valueType2 != null && valueType != null && !valueType.IsAssignableFrom(valueType2))
								{
									valueType2 = null;
								}

								if (valueType2 != null)
								{
									if (Serializer.IsAttribute(valueType2))
									{
										val.Add(ReadAttribute(null, BelleLio.FileStorageManifest.SerializeAttribute, valueType2));
									}
									else
									{
										var value = createComponent(valueType2);
										if (value == null)
										{
											continue;
										}

										var Before = value as ISerializeBeforeRead;
										if (Before != null)
										{
											Before.OnBeforeRead();
										}

										var Serialize = value as ISerializable;
										if (Serialize != null)
										{
											Serializer.ReadAttributes(this, value);
											Serializer.ReadChildren(this, value);

											Serialize.Read(this);
										}
										else
										{
											this.readObject(value);
										}
										var After = value as ISerializeAfterRead;
										if (After != null)
										{
											After.OnAfterRead();
										}

										val.Add(value);
									}
								}
							}
						}
						finally
						{
							this._aContainerStack.Pop();
						}
					}
				}
			}
		}

		/// <summary>
		/// Order matters: IDictionary is checked before IList. A value-like object without a
		/// SerializableValue attribute falls through to the plain attribute and child read.
		/// </summary>
		private void readObject(object val)
		{
			if (val is System.Collections.IDictionary)
			{
				this.readDictionary((IDictionary)val);
				return;
			}

			if (val is System.Collections.IList)
			{
				this.readList((IList)val);
				return;
			}

			if (val is ISerializableAsValue)
			{
				if (this.aContainer.Aspects.ContainsKey(BelleLio.FileStorageManifest.SerializableValue))
				{
					((ISerializableAsValue)val).SerializableValue = this.aContainer.Aspects[BelleLio.FileStorageManifest.SerializableValue].Value as String;
					return;
				}
			}

			Serializer.ReadAttributes(this, val);
			Serializer.ReadChildren(this, val);

			Serializer.RaiseAfterLoad(this, val);
		}

		/// <summary>
		/// T is created through ReflectUti.Create and then filled in place, so the root name must
		/// match or the call throws.
		/// </summary>
		public static T ReadFromFile<T>(String filename, String name) where T : class
		{
			var o = ReflectUti.Create(typeof(T));

			ReadFromFile(filename, name, o);

			return (T)o;
		}

		public static void ReadFromFile(String filename, String name, object o)
		{
			// The file is opened read-only; the reader is disposed before the file stream closes.
			using (var fs = System.IO.File.OpenRead(filename))
			{
				using (var reader = new SerializeBinaryReader(fs))
				{
					reader.Read(name, o);
				}
			}
		}

		/// <summary>
		/// Reading starts at the stream's current position. The stream stays open afterwards,
		/// because the constructor uses leaveOpen and Dispose does nothing.
		/// </summary>
		public static void ReadFromStream(Stream stream, String name, object o)
		{
			using (var reader = new SerializeBinaryReader(stream))
			{
				reader.Read(name, o);
			}
		}

		public static object ReadFromStream(Stream stream, String name, Type type)
		{
			using (var reader = new SerializeBinaryReader(stream))
			{
				return reader.Read(name, type);
			}
		}

		public static T ReadFromStream<T>(Stream stream, String name) where T : class
		{
			using (var reader = new SerializeBinaryReader(stream))
			{
				return reader.Read(name, typeof(T)) as T;
			}
		}

		public static void ReadFromString(String binaryString, String name, object o)
		{
			using (var ms = new MemoryStream())
			{
				// The decoded bytes are copied into memory and rewound so the signature is read
				// from the first byte.
				StreamUti.Write(ms, StringUti.DecodeBase64ToBytes(binaryString));

				ms.Position = 0;

				using (var reader = new SerializeBinaryReader(ms))
				{
					reader.Read(name, o);
				}
			}
		}

		public static object ReadFromString(String binaryString, String name, Type type)
		{
			using (var ms = new MemoryStream())
			{
				StreamUti.Write(ms, StringUti.DecodeBase64ToBytes(binaryString));

				ms.Position = 0;

				using (var reader = new SerializeBinaryReader(ms))
				{
					return reader.Read(name, type);
				}
			}
		}

		public static T ReadFromString<T>(String binaryString, String name) where T : class
		{
			using (var ms = new MemoryStream())
			{
				var bytes = StringUti.DecodeBase64ToBytes(binaryString);
				StreamUti.Write(ms, bytes);

				ms.Position = 0;

				using (var reader = new SerializeBinaryReader(ms))
				{
					if (reader._aContainerStack.Count == 0)
					{
						return default(T);
					}
					// A root name that differs returns null for the class T instead of throwing as
					// Read(name, o) does.
					if (reader._aContainerStack.Peek().Name != name)
					{
						return default(T);
					}

					var container = reader._aContainerStack.Peek();
					// The root is wrapped as a child definition bound to this reader, and
					// SerializableChildDef.Read<T> performs the read.
					return new SerializableChildDef
					{
						Name = container.Name,
						Reader = reader
					}.Read<T>();
				}
			}
		}

		/// <summary>
		/// One in-memory container: an optional name and text content, attributes keyed by name,
		/// and child containers in stream order.
		/// </summary>
		internal class ActivatorSerializer
		{
			internal String Name;
			internal String Content;

			internal Dictionary<String, Aspectage> Aspects = new Dictionary<String, Aspectage>();
			internal List<ActivatorSerializer> Containers = new List<ActivatorSerializer>();
		}

		/// <summary>
		/// A named stored value; values produced by readAspect are never null.
		/// </summary>
		internal class Aspectage
		{
			internal String Name;
			internal object Value;
		}

		/// <summary>
		/// One kind byte, then the payload: Point is X then Y, Rectangle is four Int32s, and
		/// DoubleArray is an Int32 count followed by that many doubles (count 3 takes 4 + 24
		/// bytes). Any other kind returns null, which readAspect turns into an exception.
		/// </summary>
		private object readValue(BinaryReader BinaryReader)
		{
			var tipo = (BelleLio.BinaryFormat.ValueKind)BinaryReader.ReadByte();

			switch (tipo)
			{
				case BelleLio.BinaryFormat.ValueKind.Boolean:
					return BinaryReader.ReadBoolean();

				case BelleLio.BinaryFormat.ValueKind.Int32:
					return BinaryReader.ReadInt32();

				case BelleLio.BinaryFormat.ValueKind.Int64:
					return BinaryReader.ReadInt64();

				case BelleLio.BinaryFormat.ValueKind.Single:
					return BinaryReader.ReadSingle();

				case BelleLio.BinaryFormat.ValueKind.Double:
					return BinaryReader.ReadDouble();

				case BelleLio.BinaryFormat.ValueKind.Decimal:
					return BinaryReader.ReadDecimal();

				case BelleLio.BinaryFormat.ValueKind.String:
					return BinaryReader.ReadString();

				case BelleLio.BinaryFormat.ValueKind.Point:
					return new Point(BinaryReader.ReadInt32(), BinaryReader.ReadInt32());

				case BelleLio.BinaryFormat.ValueKind.Rectangle:
					return new Rectangle(BinaryReader.ReadInt32(), BinaryReader.ReadInt32(), BinaryReader.ReadInt32(), BinaryReader.ReadInt32());

				case BelleLio.BinaryFormat.ValueKind.DoubleArray:
					var length = BinaryReader.ReadInt32();
					var returnValue = new Double[length];
					for (var cnt = 0; cnt < length; cnt++)
					{
						returnValue[cnt] = BinaryReader.ReadDouble();
					}
					return returnValue;
			}

			return null;
		}

		/// <summary>
		/// Reads records until End, recursing on each nested Begin. A repeated attribute name
		/// overwrites the earlier value, and a repeated Name record keeps the last one.
		/// </summary>
		private ActivatorSerializer readContainer(BinaryReader BinaryReader)
		{
			var Container = new ActivatorSerializer();

			while (true)
			{
				var type = readRecordKind(BinaryReader);

				if (type == BelleLio.BinaryFormat.RecordKind.End)
				{
					break;
				}

				switch (type)
				{
					case BelleLio.BinaryFormat.RecordKind.Name:
						// The container name is an Int32 index into the string table, read before
						// any lookup.
						Container.Name = _aNames[BinaryReader.ReadInt32()];

						break;

					case BelleLio.BinaryFormat.RecordKind.Attribute:
						var aspect = readAspect();

						Container.Aspects[aspect.Name] = aspect;

						break;

					case BelleLio.BinaryFormat.RecordKind.Content:
						Container.Content = BinaryReader.ReadString();

						break;

					case BelleLio.BinaryFormat.RecordKind.NamedContent:
						// NamedContent adds a leaf child whose name is a literal string, not a
						// table index, followed by its content string.
						Container.Containers.Add(new ActivatorSerializer
						{
							Name = BinaryReader.ReadString(),
							Content = BinaryReader.ReadString()
						});

						break;

					case BelleLio.BinaryFormat.RecordKind.Begin:
						Container.Containers.Add(readContainer(BinaryReader));

						break;

					default:
						// An unknown record kind aborts the whole load.
						throw new Exception(Define.Res("unknown_system_type"));
				}
			}

			return Container;

			// The local function shares the enclosing method's BinaryReader, so it consumes bytes
			// from the same position in the record stream.
			Aspectage readAspect()
			{
				var akpect = new Aspectage();
				akpect.Name = _aNames[BinaryReader.ReadInt32()];

				akpect.Value = this.readValue(BinaryReader);

				if (akpect.Value == null)
				{
					throw new Exception(Define.Res("aspect_is_null"));
				}

				return akpect;
			}
		}

		private static BelleLio.BinaryFormat.RecordKind readRecordKind(BinaryReader BinaryReader)
		{
			return (BelleLio.BinaryFormat.RecordKind)BinaryReader.ReadByte();
		}

		/// <summary>
		/// The XMLSchemaInstance attribute takes precedence over AttributeSpecific; a stored value
		/// that is not a string gives null.
		/// </summary>
		private static String getAttribJsonType(ActivatorSerializer Container)
		{
			if (Container == null) { return null; }

			if (Container.Aspects.ContainsKey(BelleLio.FileStorageManifest.XMLSchemaInstance))
			{
				return Container.Aspects[BelleLio.FileStorageManifest.XMLSchemaInstance].Value as String;
			}
			else if (Container.Aspects.ContainsKey(BelleLio.FileStorageManifest.AttributeSpecific))
			{
				return Container.Aspects[BelleLio.FileStorageManifest.AttributeSpecific].Value as String;
			}

			return null;
		}

		/// <summary>
		/// Returns whatever ReflectUti.FindType gives for the stored name, or null when no name is
		/// stored or it is empty.
		/// </summary>
		private static Type tryAttribJsonischesType(ActivatorSerializer Container)
		{
			var attrType = getAttribJsonType(Container);
			if (!StringUti.IsNull(attrType))
			{
				return ReflectUti.FindType(attrType);
			}

			return null;
		}

		/// <summary>
		/// String gives an empty string and Int32 or Int64 give a boxed zero. Other types need a
		/// parameterless constructor, public or not; an abstract type or one without such a
		/// constructor gives null.
		/// </summary>
		private static object createComponent(Type type)
		{
			if (type == null) { return null; }
			else if (type == (typeof(String))) { return ""; }
			else if (type == (typeof(Int32))) { return default(Int32); }
			else if (type == (typeof(Int64))) { return default(Int64); }

			var ctor = type.GetConstructor(BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (ctor == null || type.IsAbstract) { return null; }

			return ctor.Invoke(null);
		}
	}
}
