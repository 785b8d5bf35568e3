/*
 * Deserializes objects from an XmlDocument by moving a cursor node through it. Each read method
 * saves the cursor and points it at the selected element or child. It then creates an instance
 * through _Read(Type) and fills it in one of three ways: through ISerializable (attributes, then
 * children, then the object's own Read), through ISerializableAsValue, or through the generic
 * _Read(object). It restores the cursor before returning normally. Serializer.ReadAttributes and
 * ReadChildren are handed this reader while the cursor is on the element being read. saCurrent
 * supplies the row and key element names that dictionaries and lists use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Drawing;
using System.Reflection;
using BelleLio;
namespace TeltaZo 
{
/// <summary>
/// node is the shared cursor that every read works relative to. It is restored on normal return, so
/// a nested child read leaves the parent current for the next sibling.
/// </summary>
public class SerializeXmlReader : ISerializerReader, IDisposable
{
	XmlDocument document;
	internal XmlNode node;
	SerializeAttribute _saCurrent;

	/// <summary>
	/// The cursor starts on the document node itself, so the first Read(Name) selects a top-level
	/// element.
	/// </summary>
	private SerializeXmlReader (XmlDocument doc)
	{
		document = doc;
		node = doc;
	}
	public SerializeAttribute saCurrent {
		get { return _saCurrent; }
		set { _saCurrent = value; }
	}
	public void Dispose()
	{
		document = null;
		node = null;
	}
	
	/// <summary>
	/// Gives zero or empty values for the listed primitives, so callers' type tests (o is string, o
	/// is int) choose the right parse branch. Other types need a parameterless constructor, public
	/// or not. A missing constructor or an abstract type gives null, which callers treat as nothing
	/// to read.
	/// </summary>
	object _Read(Type type)
	{
		if (type == null) { 
			return null;
		}
		if (type == typeof(string)) { 
			return "";
		}
		if (type == typeof(int)) { 
			return 0;
		}
		if (type == typeof(long)) { 
			return (long)0;
		}
		if (type == typeof(double)) { 
			return (double)0;
		}
		if (type == typeof (decimal)) { 
			return (decimal)0;
		}
		if (type == typeof (bool)) { 
			return false;
		}
		ConstructorInfo ci = type.GetConstructor( BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.CreateInstance, null, Type.EmptyTypes, null);
		if (ci == null || type.IsAbstract) {
			return null;
		}
		return ci.Invoke(null);
	}
	/**
	* @return Nome do datatype se achar o atributo de serialização (ex: theType com valor 'System.String');
	* <nodename thetype="System.String">content</nodename> 
	*
	* ou null se atributo não encontrado.
	*/
	static string _TypeName(XmlNode node)
	{
		if (node == null) return null;
		// When both attributes are present, "theType" wins over "type".
		if (node.Attributes["theType"] != null) { 
			return node.Attributes["theType"].Value;
		}
		if (node.Attributes["type"] != null) { 
			return node.Attributes["type"].Value;
		}
		return null;
	}
	/**
	* Tenta encontrar o tipo a partir do atributo de serialização de 'node'.
	*/
	static Type _Type(XmlNode node)
	{
		string typeName = _TypeName(node);
		// A missing or empty type name gives null, so callers fall back to the type they were
		// asked for.
		if (!StringUti.IsNull(typeName)) {
			return ReflectUti.FindType(typeName);
		}
		return null;
	}

	// Este metodo le um item do nó corrente
	// ajusta o nó corrente para o item lido
	public object Read(string Name, Type type)
	{
		object o;
		XmlNode oldNode; 
		o = null;
		oldNode = node;
		// Name is evaluated as an XPath relative to the cursor. If no element matches, the result
		// is null.
		node = node.SelectSingleNode(Name);
		if (node != null)
		{
			// A type named in the XML overrides the requested one, so a derived instance stored
			// under a base-typed member comes back as the derived type.
			type = _Type(node) ?? type;
			if (type != null)
			{
				o = _Read(type);
				if (o != null)
				{
					(o as ISerializeBeforeRead)?.OnBeforeRead();  // b4
					if (o is ISerializable)
					{
						Serializer.ReadAttributes(this, o);
						Serializer.ReadChildren(this, o);
						((ISerializable)o).Read(this);
					}
					else if (type == typeof(string))
					{
						o = node.InnerText;
					}
					else
					{
						// _Read(object) gives a new value for int and double, so its result
						// replaces o.
						o = _Read(o);
					}
					(o as ISerializeAfterRead)?.OnAfterRead();  // after
				}
				// Runs whenever a type was resolved, even if no instance could be created and o is
				// null.
				Serializer.RaiseAfterLoad(this, o);
			}
		}
		node = oldNode;
		return o;
	}
	
	// Este metodo le um item
	// ajusta o nó corrente para o item lido
	public object ReadChild(SerializableChildDef cd, Type type)
	{
		object o;
		// cd must come from Children, which creates XmlSerializableChildDef items.
		XmlSerializableChildDef childDef = (XmlSerializableChildDef)cd;
		XmlNode oldNode; 
		oldNode = node;
		node = childDef.node;
		// Comment children give null and leave the cursor unchanged.
		if (node is XmlComment)
		{
			node = oldNode;
			return null;
		}
		type = _Type(node) ?? type;
		o = null;
		if (type == typeof(string))
		{
			o = node.InnerText;
		}
		else if (type == typeof(int))
		{
			// int.Parse and long.Parse throw on malformed text. double and float are parsed with
			// CultureUti.ciUSA, so "1.5" reads the same under any culture.
			o = int.Parse(node.InnerText);
		}
		else if (type == typeof(long))
		{
			o = long.Parse(node.InnerText);
		}
		else if (type == typeof(double))
		{
			o = double.Parse(node.InnerText, CultureUti.ciUSA);
		}
		else if (type == typeof(float))
		{
			o = float.Parse(node.InnerText, CultureUti.ciUSA);
		}
		else
		{
			o = _Read(type);
			if (o != null) {
				(o as ISerializeBeforeRead)?.OnBeforeRead(); // antes
				// Inner text is preferred, then the "Value" attribute. With neither, an
				// ISerializable object reads its attributes, children and own state.
				if (o is ISerializableAsValue && !StringUti.IsNull(node.InnerText)) {
					((ISerializableAsValue)o).SerializableValue = node.InnerText;
				} else if (o is ISerializableAsValue && node.Attributes["Value"] != null) {
					((ISerializableAsValue)o).SerializableValue = node.Attributes["Value"].Value;
				} else if (o is ISerializable) {
					Serializer.ReadAttributes(this, o);
					Serializer.ReadChildren(this, o);
					((ISerializable)o).Read(this);
				}
				else 
				{
					_Read(o);
				}
				(o as ISerializeAfterRead)?.OnAfterRead();  // after
			}
		}
		node = oldNode;
		return o;
	}
	// Este metodo le um item
	// ajusta o nó corrente para o item lido
	public void ReadChild(SerializableChildDef cd, object o)
	{
		if (o == null) {
			return;
		}
		
		XmlSerializableChildDef childDef = (XmlSerializableChildDef)cd;
		XmlNode oldNode; 
		oldNode = node;
		node = childDef.node;
		if (node is XmlComment)
		{
			node = oldNode;
			return;
		}
		
		Type type = o.GetType();
		if (type == typeof(string))
		{
			throw new NotImplementedException();
		}
		else if (type == typeof(int))
		{
			throw new NotImplementedException();
		}
		else if (type == typeof(long))
		{
			throw new NotImplementedException();
		}
		else	if (type == typeof(double))
		{
			throw new NotImplementedException();
		}
		else
		if (type == typeof(float))
		{
			throw new NotImplementedException();
		}
		else
		{
			if (o is ISerializeBeforeRead) {
				((ISerializeBeforeRead)o).OnBeforeRead();
			}

			// Only inner text feeds ISerializableAsValue here. Empty text sends the object on to
			// the ISerializable or _Read path.
			if (o is ISerializableAsValue && !StringUti.IsNull(node.InnerText))
			{
				((ISerializableAsValue)o).SerializableValue = node.InnerText;
			}
			else if (o is ISerializable) {
				Serializer.ReadAttributes(this, o);
				Serializer.ReadChildren(this, o);
				((ISerializable)o).Read(this);
			} 
			else 
			{
				_Read(o);
			}
			if (o is ISerializeAfterRead) {
				((ISerializeAfterRead)o).OnAfterRead();
			}
		}
		node = oldNode;
	}
	// Este metodo le um item
	// ajusta o nó corrente para o item lido
	public string ReadContent(SerializableChildDef cd)
	{
		XmlSerializableChildDef childDef = (XmlSerializableChildDef)cd;
		XmlNode oldNode; 
		oldNode = node;
		node = childDef.node;
		if (node is XmlComment)
		{
			node = oldNode;
			return null;
		}
		
		string s;
		// InnerText joins the text of all descendants of the child.
		s = node.InnerText;
		node = oldNode;
		return s;
	}
	
	// Este metodo le todos os filhos que possuem 
	// thetype de seus elementos "."  )
	// ajusta o nó corrente para o item lido
	public List<object> Read() {
		XmlNode oldNode;
		object o;
        List<object> list;
		list = new List<Object>();
		oldNode = node;
		// Only children whose element name contains a dot are read, with the name used as a type
		// name. A child whose type cannot be found is skipped.
		foreach (XmlNode n in node.ChildNodes)
		{
			if (n.Name.IndexOf('.') < 0)
				continue;
			Type type;
			type = ReflectUti.FindType(n.Name);
			if (type != null)
			{
				o = _Read(type);
				(o as ISerializeBeforeRead)?.OnBeforeRead();
				// The cursor moves to each child in turn and is restored to the parent only after
				// the loop.
				node = n;
				if (o is ISerializable)
				{
					Serializer.ReadAttributes(this, o);
					Serializer.ReadChildren(this, o);
					((ISerializable)o).Read(this);
				}
				else
				{
					o = _Read(o);
				}

				(o as ISerializeAfterRead)?.OnAfterRead();
				// Items are added in document order.
				list.Add(o);
			}
		}
		node = oldNode;
		return list;
	}
	
	/**
	 * Retorna uma lista de elementos
	 */
	[Obsolete("Usa Children")]
	public IEnumerable<SerializableChildDef> Childs { get { return this.Children; } }
	public IEnumerable<SerializableChildDef> Children
	{
		get
		{
			// node is re-read on each step, so the cursor must be back on the parent whenever the
			// next item is requested. Every child node is yielded, comments and text included.
			for (int ii = 0; ii < node.ChildNodes.Count; ii++)
			{
				XmlNode n = node.ChildNodes[ii];
				XmlSerializableChildDef childDef = new XmlSerializableChildDef();
				childDef.Reader = this;
				childDef.node = n;
				childDef.Name = n.Name;
				yield return childDef;
			}
		}
	}

	// Este metodo le um item do nó corrente
	// ajusta o nó corrente para o item lido
	public object Read(string Name)
	{
		// The element must carry a type attribute. Without one, or with a type that cannot be
		// found, the result is null.
		object o;
		XmlNode oldNode; 
		oldNode = node;
		node = node.SelectSingleNode(Name);
		if (node == null)
		{
			node = oldNode;
			return null;
		}
		string typeName;
		
		typeName = _TypeName(node);
		if (StringUti.IsNull(typeName))
		{
			node = oldNode;
			return null;
		}
		Type type;
		type = ReflectUti.FindType(typeName);
		if (type == null)
		{
			node = oldNode;
			return null;
		}
		o = _Read(type);
		// Primitive defaults are replaced here by the parsed inner text.
		if (o is string || o is int || o is double)
			o = _Read(o);
		
		// The cursor is reset because Read(Name, o) selects Name again relative to it, filling
		// reference objects in place.
		node = oldNode;
		Read(Name, o);
		// Read(Name, o) does not raise after-load itself, so it is raised here for the
		// ISerializable path.
		Serializer.RaiseAfterLoad(this, o);
		
		node = oldNode;
		return o;
	}
	// Este metodo le um item do nó corrente
	// ajusta o nó corrente para o item lido
	public void Read(string Name, object o)
	{
		XmlNode oldNode; 
		oldNode = node;
		node = node.SelectSingleNode(Name);
		if (node == null)
		{
			node = oldNode;
			return;
		}
		(o as ISerializeBeforeRead)?.OnBeforeRead();

		// Fills o in place. The result of _Read(o) is discarded, so a string, int or double passed
		// in keeps its caller's value.
		if (o is ISerializable)
		{
			Serializer.ReadAttributes(this, o);
			Serializer.ReadChildren(this, o);
			((ISerializable)o).Read(this);
		}
		else
		{
			_Read(o);
		}
		
		(o as ISerializeAfterRead)?.OnAfterRead();
		node = oldNode;
	}

	private void _Read(IDictionary c)
	{
		if (c == null)
			return;
		// Row and key names default to "row" and "key" unless saCurrent is a
		// SerializeDictionaryAttribute. For example, <row key="a" Value="1"/> gives c["a"] = 1.
		SerializeDictionaryAttribute sda = (saCurrent as SerializeDictionaryAttribute);
		String rowName = sda != null ? sda.rowName : "row";
		String keyName = sda != null ? sda.keyName : "key";

		XmlNode oldNode = node;
		// Key and value types come from IDictionary<,> when the type implements it, and are object
		// otherwise.
		Type dictType = c.GetType().GetInterface("IDictionary`2");
		Type keyType = dictType != null ? dictType.GetGenericArguments()[0] : typeof(object);
		Type valueType = dictType != null ? dictType.GetGenericArguments()[1] : typeof(object);
		foreach (XmlNode n in node.ChildNodes)
		{
			if (n.Name != rowName)
				continue;

			node = n;
			// If the key attribute is missing or unreadable, the "name" attribute is tried.
			object key = ReadAttribute(null, keyName, keyType) ?? ReadAttribute(null, "name", keyType);
			object value;
			value = ReadAttribute(null, "Value", valueType);
			string typeName = ReadAttribute(null, "Value", typeof(String)) as String;
			// This holds only when the typed read of "Value" gave null but the raw text is "null".
			// The row then stores a null value instead of reading content.
			Boolean nullFlag = value == null && "null" == typeName;
			if (value == null && !nullFlag)
			{
				String vtype = ReadAttribute(null, "type", typeof(String)) as String;
				Type type2 = !StringUti.IsNull(vtype) ? ReflectUti.FindType(vtype) : null;
				// A "type" attribute on the row overrides the dictionary's value type.
				value = _Read(type2 ?? valueType);
				// A value type that cannot be created skips the row entirely.
				if (value == null)
					continue;

				(value as ISerializeBeforeRead)?.OnBeforeRead();

				if (value is ISerializable)
				{
					Serializer.ReadAttributes(this, value);
					Serializer.ReadChildren(this, value);
					((ISerializable)value).Read(this);
				}
				else if (value is string)
				{
					value = node.InnerText;
				}
				else if (value is Int32)
				{
					value = StringUti.ToInt(node.InnerText);
				}
				else if (value is Int64)
				{
					value = StringUti.ToLong(node.InnerText);
				}
				else if (value is double)
				{
					value = StringUti.ToDoubleUSA(node.InnerText);
				}
				else if (value is decimal)
				{
					// Decimal passes through double, so it carries only double precision.
					value = (decimal)StringUti.ToDoubleUSA(node.InnerText);
				}
				else if (value is bool)
				{
					// Only "true", in any case, gives true. Any other text gives false.
					value = node.InnerText.Equals("true", StringComparison.InvariantCultureIgnoreCase);
				}
				else
				{
					_Read(value);
				}

				(value as ISerializeAfterRead)?.OnAfterRead();
			}
			// A repeated key overwrites the earlier row's value.
			c[key] = value;
		}
		node = oldNode;
	}

	private void _Read(IList l)
	{
		String rowName1;
		SerializeListAttribute sla = (saCurrent as SerializeListAttribute);
		rowName1 = sla != null ? sla.rowName : "row";
		
		XmlNode oldNode = node;
		// Existing items are removed, so the list ends up holding only what the XML contains.
		l.Clear();

		Type valueType = ReflectUti.GetImplementedType(l);

		// For simple element types, each row's "Value" attribute is the item.
		if (Serializer.IsAttribute(valueType))
		{
			foreach (XmlNode n in node.ChildNodes)
			{
				if (n.Name != rowName1)
					continue;
				node = n;

				int x = l.Add(ReadAttribute(null, "Value", valueType));
			}
		}
		else
		{
			foreach (XmlNode n in node.ChildNodes)
			{
				if (n.Name != rowName1)
					continue;

				node = n;
				String typeName = _TypeName(node);
				if (StringUti.IsNull(typeName) && valueType == null)continue; // implements more than one IList
				// A type attribute on the row overrides the list's element type, allowing mixed
				// derived items.
				Type type = StringUti.IsNull(typeName) ? valueType : ReflectUti.FindType(typeName);
				if (type == null) continue;

				// Rows whose resolved type is simple are read from their "Value" attribute, like
				// the simple-list branch.
				if (Serializer.IsAttribute(type))
				{
					l.Add(ReadAttribute(null, "Value", type));
					continue;
				}

				object v = _Read(type);
				if (v == null) continue;

				(v as ISerializeBeforeRead)?.OnBeforeRead();

				if (v is ISerializable)
				{
					Serializer.ReadAttributes(this, v);
					Serializer.ReadChildren(this, v);
					((ISerializable)v).Read(this);
				}
				else
				{
					_Read(v);
				}

				(v as ISerializeAfterRead)?.OnAfterRead();
				l.Add(v);
			}
		}

		node = oldNode;
	}
	
	// este método lê o valor que está presente no nó atual (this.node)
	// and returns it: a string, int or double read is a new value, not the one passed in
	private object _Read(object o) {
		// Collections are filled in place, and the same instance is returned.
		if (o is IDictionary)
		{
			_Read((IDictionary)o);
			return o;
		}
		if (o is IList)
		{
			_Read((IList)o);
			return o;
		}

		// For string, int and double the value read is a new object, so callers must use the
		// return value.
		if (o is string)
		{
			o = node.InnerText;
		}
		else if (o is int)
		{
			o = StringUti.ToInt(node.InnerText);
		}
		else if (o is double)
		{
			o = StringUti.ToDoubleUSA(node.InnerText);
		}
		else
		if (o is ISerializableAsValue && !StringUti.IsNull(node.InnerText))
		{
			((ISerializableAsValue)o).SerializableValue = node.InnerText;
		}
		else
		if (o is ISerializableAsValue && node.Attributes["Value"] != null)
		{
			((ISerializableAsValue)o).SerializableValue = node.Attributes["Value"].Value;
			// Only the "Value" attribute branch returns early. The inner-text branch goes on to
			// read attributes, read children and raise after-load.
			return o;
		} 
		Serializer.ReadAttributes(this, o);
		Serializer.ReadChildren(this, o);
		Serializer.RaiseAfterLoad(this, o);
		return o;
	}
	
	/// <summary>
	/// The type argument is not consulted. Only the attribute's presence is tested.
	/// </summary>
	public bool HasAttribute(string name, Type type) {
		if (node == null)
			return false;
			XmlAttribute attr = node.Attributes[name];
		    if (attr == null || ReflectUti.IsNull(attr)) {
				return false;
			}
		return true;
	}
	public object ReadAttribute(string name) {
		if (node == null)
			return null;
		// Gives the raw text, or null when the attribute is missing.
		return node.Attributes[name]?.Value;
	}

	public object ReadAttribute(MemberInfo mi, string name, Type type) {
		if (node == null)
			return null;
		// When no type is given, it is taken from the member.
		if (type == null && mi != null)
		{
			type = ReflectUti.FieldType(mi);
		}
		XmlAttribute attr;
		try {
			attr = node.Attributes[name];
			if (attr != null && attr.Name == name)
			{
				if (type == typeof(bool))
				{
					// Empty text gives false. Lowercasing lets XmlConvert accept "True" or "TRUE".
					return StringUti.IsNull(attr.Value) ? false : XmlConvert.ToBoolean(attr.Value.ToLower());
				}
				if (type == typeof(int))
				{
					int ix;
					// Text that does not parse gives 0, because TryParse sets ix to 0 on failure.
					Boolean ok = Int32.TryParse(attr.Value, out ix);
					return ix;
				}
				if (type == typeof(long))
				{
					return StringUti.IsNull(attr.Value) ? 0 : XmlConvert.ToInt64(attr.Value);
				}
				if (type == typeof(double))
				{
					return StringUti.IsNull(attr.Value) ? 0 : double.Parse(attr.Value, CultureUti.ciUSA);
				}
				if (type == typeof(decimal))
				{
					return StringUti.IsNull(attr.Value) ? 0 : decimal.Parse(attr.Value, CultureUti.ciUSA);
				}
				if (type == typeof(float))
				{
					return StringUti.IsNull(attr.Value) ? 0 : float.Parse(attr.Value, CultureUti.ciUSA);
				}
				if (type == typeof(string))
				{
					return attr.Value;
				}

				if (type == typeof(DateTime)) {
					// RoundtripKind keeps the UTC, local or unspecified kind written in the text.
					return XmlConvert.ToDateTime(attr.Value, XmlDateTimeSerializationMode.RoundtripKind);
				}

				if (type == typeof (TimeSpan)) {
					return XmlConvert.ToTimeSpan(attr.Value);
				}
				if (type == typeof(Color)) {
					return ColorUti.FromHtml(attr.Value);
				}

				// The instance is created, then SerializableValue is set between its before-read
				// and after-read hooks.
				if (SirioUti.HasInterface(type, typeof(IStringSerializable))) {
					ISerializableAsValue ss = (ISerializableAsValue) _Read(type);

					ISerializeBeforeRead sr = (ss as ISerializeBeforeRead);
					sr?.OnBeforeRead();

					ss.SerializableValue = attr.Value;

					ISerializeAfterRead sr2 = (ss as ISerializeAfterRead);
					sr2?.OnAfterRead();

					return ss;
				}
				if (mi != null) {
					if (ReflectUti.HasAttribute<SerializeAttribute>(mi)) {
						if (ReflectUti.Attribute<SerializeAttribute>(mi).nativeSerializer) {
							// With nativeSerializer, the text is handed to ReflectUti.Deserialize.
							// The result is kept only if it is assignable to the target type, and
							// null otherwise.
							object o = ReflectUti.Deserialize(attr.Value);
							return o != null && type.IsAssignableFrom(o.GetType()) ? o : null;
						}
					}
				}

				if (type == typeof(Point)) 
				{
					// The format is "x;y", so "3;4" gives Point(3, 4). Any other part count, or a
					// part that does not parse, gives null.
					string[] sa = attr.Value.Split(new char[]{';'});
					if (sa.Length != 2) {
						return null;
					}
					try{
						Point p = new Point();
						p.X = Int32.Parse(sa[0]);
						p.Y = Int32.Parse(sa[1]);
						return p;
					} catch {
						return null;
					}
				}
				if (type == typeof(Rectangle)) 
				{
					// The parts are two corners, not a size. For example, "10;20;50;80" gives
					// X=10, Y=20, Width=40, Height=60.
					string[] sa = attr.Value.Split(new char[]{';'});
					if (sa.Length != 4) {
						return null;
					}
					try {
						Rectangle r = new Rectangle();
						r.X = Int32.Parse(sa[0]);
						r.Y = Int32.Parse(sa[1]);
						r.Width = Int32.Parse(sa[2]) - r.X;
						r.Height = Int32.Parse(sa[3]) - r.Y;
						return r;
					} catch {
						return null;
					}
				}
				
				// Enum:
				if (type.IsEnum)
				{
					// Enums are read by member name.
					return ReflectUti.EnumFromName(type, attr.Value, false);
				}
				
				// Any other type is converted by StoreHelper from the text.
				return StoreHelper.FromAttributeValueByType(type, attr.Value);
			}
		} catch {
			// Any exception during conversion gives null, even for value types.
			return null;
		}
		// Retorna null para aceitar falta do atributo
		if (type == typeof(int)) return (int)Defs.Null;
		if (type == typeof(long)) return (long)Defs.Null;
		if (type == typeof(double)) return (double)Defs.Null;
		if (type == typeof(float)) return (float)Defs.Null;

		return null;
	}
	
	public IEnumerable<string> AttributeNames {
		get { 
			foreach (XmlAttribute att in this.node.Attributes) {
				yield return att.Name;
			}
		}
	}

	public string ReadContent() {
		return node.InnerText;
	}

	public static void ReadFromFile(string Filename, string Name, object o)
	{
		XmlDocument doc;
		XmlReader reader;
		doc = new XmlDocument();
		// Comments are dropped and the DTD is parsed for validation. With no resolver, external
		// resources are not fetched.
		XmlReaderSettings xrs = new XmlReaderSettings();
		xrs.IgnoreComments = true;
		xrs.DtdProcessing = DtdProcessing.Parse;
		xrs.ValidationType = ValidationType.DTD;
		xrs.XmlResolver = null;
		reader = XmlReader.Create(Filename, xrs);
		try {
			doc.Load(reader);
		} finally {
			// The reader is disposed even when loading throws.
			if (reader != null)
				((IDisposable)reader).Dispose();
		}

        using (SerializeXmlReader sr = new SerializeXmlReader(doc)) {
			// Fills the existing o from the element called Name.
			sr.Read(Name, o);
		}
	}

	public static void ReadFromString(string sXml, string Name, Object o)
	{
		XmlDocument doc;
		doc = new XmlDocument();
		
		doc.LoadXml(sXml);
		SerializeXmlReader r;
		r = new SerializeXmlReader(doc);
		try {
		r.Read(Name, o);
		} finally {
			if (r != null) r.Dispose();
		}
	}
	
	public static T ReadFromFile<T>(String Filename, String Name)
		where T : class {
		XmlDocument doc;
		doc = new XmlDocument();
		// This overload loads with XmlDocument defaults, so comments stay in the tree. ReadChild
		// and ReadContent skip them.
		doc.Load(Filename);
		SerializeXmlReader sr;
		sr = new SerializeXmlReader(doc);
		try {
			// A null result stays null. An element typed as something other than T throws
			// InvalidCastException.
			return (T)sr.Read(Name, typeof(T));
		} finally {
			if (sr != null)
				((IDisposable)sr).Dispose();
		}
	}
	public static T ReadFromString<T>(string sXml, string Name)
		where T : class
	{
		// A null or empty string gives null without parsing.
		if (!StringUti.IsNull(sXml))
		{
			return ReadFromString(sXml, Name, typeof(T)) as T;
		}
		return null;
	}

	public static object ReadFromString(String sXml, String Name, Type type)
	{
		if (StringUti.IsNull(sXml))
			return null;
		XmlDocument doc;
		doc = new XmlDocument();
		doc.LoadXml(sXml);
		using (SerializeXmlReader sr = new SerializeXmlReader(doc))
		{
			return sr.Read(Name, type);
		}
	}

	/// <summary>
	/// Unlike the typed overloads, the element must name its own type, and an empty string is not
	/// screened before LoadXml.
	/// </summary>
	public static object ReadFromString(string sXml, string Name)
	{
		XmlDocument doc;
		doc = new XmlDocument();
		doc.LoadXml(sXml);
		SerializeXmlReader sr;
		sr = new SerializeXmlReader(doc);
		try {
			return sr.Read(Name);
		} finally {
			if (sr != null)
				((IDisposable)sr).Dispose();
		}
	}
}
}
