using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using TeltaZo;

namespace ModelLibrary
{
    /// <summary>
    /// The model file: an XML document holding the model's data (its collections, the wizard it
    /// comes from and the bridge wizard data), written and read by the [Serialize] and
    /// [SerializeList] names the model classes declare. Simple values are attributes, objects
    /// and lists are child elements; an object whose type differs from the declared one carries
    /// its type name.
    /// </summary>
    public static class ModelFile
    {
        public const string RootName = "HistraModel";
        public const int FormatVersion = 1;
        const string TypeAttribute = "type";
        const string ItemName = "Item";
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Writes the model to path; progress receives the share written (0-100).
        /// </summary>
        public static void Write(Model model, string path, Action<double> progress = null)
        {
            // Read rejects files whose version is later than FormatVersion.
            var root = new XElement(RootName, new XAttribute("version", FormatVersion),
                new XAttribute("Wizard", model.Wizard), new XAttribute("GDL", model.GDL), new XAttribute("IsLocked", model.IsLocked),
                new XAttribute("DisableGeoLinksOnLoadingLateralEarthPressure", model.DisableGeoLinksOnLoadingLateralEarthPressure),
                new XAttribute("ProgramVersion", model.version ?? ""));
            var members = Members(typeof(Collections)).ToList();
            var coll = new XElement("Collections");
            for (int i = 0; i < members.Count; i++)
            {
                WriteMember(coll, members[i], model.Collections);
                // The collections account for 0-90 of the progress; the save and the replace take
                // it to 100.
                progress?.Invoke(90.0 * (i + 1) / members.Count);
            }
            root.Add(coll);
            if (model.WizardData != null)
                root.Add(WriteValue(new XElement("WizardData"), model.WizardData, typeof(Wizard.WizardBase)));
            if (model.IsBridge)
                root.Add(WriteValue(new XElement("WizardBridge"), Model.wizardBridge, typeof(Wizard.WizardBridge)));
            // The document is saved to a temporary file first. If the save throws, any existing
            // file at path is left as it was.
            string tmp = path + ".tmp";
            new XDocument(root).Save(tmp);
            // File.Move throws when the destination exists, so the old file is deleted first.
            if (File.Exists(path))
                File.Delete(path);
            File.Move(tmp, path);
            progress?.Invoke(100);
        }

        /// <summary>
        /// Reads the model file at path into model. Throws FileNotFoundException when there is no
        /// file and InvalidDataException when the file is not a model file.
        /// </summary>
        public static void Read(Model model, string path, Action<double> progress = null)
        {
            if (!File.Exists(path))
                throw new FileNotFoundException("Model file not found: " + path, path);
            XDocument doc;
            try
            {
                doc = XDocument.Load(path);
            }
            catch (System.Xml.XmlException ex)
            {
                throw new InvalidDataException("Not a model file: " + path, ex);
            }
            XElement root = doc.Root;
            if (root.Name != RootName || root.Element("Collections") == null)
                throw new InvalidDataException("Not a model file: " + path);
            // A file without a version attribute gives null, the comparison is false, and the file
            // is read as the current format.
            if ((int?)root.Attribute("version") > FormatVersion)
                throw new InvalidDataException("The model file " + path + " was written by a later version (format " + (int)root.Attribute("version") + ")");
            // These attributes are required: a missing one throws instead of taking a default.
            model.Wizard = (UtilityLibrary.Tipi.WizardEnum)Enum.Parse(typeof(UtilityLibrary.Tipi.WizardEnum), (string)root.Attribute("Wizard"));
            model.GDL = (int)root.Attribute("GDL");
            model.IsLocked = (bool)root.Attribute("IsLocked");
            model.DisableGeoLinksOnLoadingLateralEarthPressure = (bool)root.Attribute("DisableGeoLinksOnLoadingLateralEarthPressure");
            model.version = (string)root.Attribute("ProgramVersion") ?? "";
            // model.Collections is replaced only after every member has been read.
            var collections = new Collections();
            var members = Members(typeof(Collections)).ToList();
            XElement coll = root.Element("Collections");
            for (int i = 0; i < members.Count; i++)
            {
                ReadMember(coll, members[i], collections);
                progress?.Invoke(90.0 * (i + 1) / members.Count);
            }
            model.Collections = collections;
            XElement wd = root.Element("WizardData");
            // A missing WizardData clears the model's data, while a missing WizardBridge leaves
            // the static Model.wizardBridge as it was.
            model.WizardData = wd == null ? null : (Wizard.WizardBase)ReadValue(wd, typeof(Wizard.WizardBase));
            XElement wb = root.Element("WizardBridge");
            if (wb != null)
                Model.wizardBridge = (Wizard.WizardBridge)ReadValue(wb, typeof(Wizard.WizardBridge));
            progress?.Invoke(100);
        }

        // Members a type persists: fields and properties with a [Serialize...] attribute, the
        // derived type's first, one per name.
        static IEnumerable<(MemberInfo member, string name)> Members(Type type)
        {
            // The first name found wins. Since the derived type is scanned first, its member hides
            // a base member saved under the same name.
            var names = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MemberInfo mi in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(mi is PropertyInfo || mi is FieldInfo))
                        continue;
                    var sa = mi.GetCustomAttribute<SerializeAttribute>(true);
                    if (sa == null || sa.dontSave)
                        continue;
                    string name = sa.name ?? mi.Name;
                    if (names.Add(name))
                        yield return (mi, name);
                }
            }
        }

        static Type MemberType(MemberInfo mi) => mi is PropertyInfo p ? p.PropertyType : ((FieldInfo)mi).FieldType;
        static object GetValue(MemberInfo mi, object o) => mi is PropertyInfo p ? p.GetValue(o) : ((FieldInfo)mi).GetValue(o);

        static void SetValue(MemberInfo mi, object o, object v)
        {
            if (mi is PropertyInfo p)
            {
                // Read-only properties are written but silently not restored.
                if (p.CanWrite)
                    p.SetValue(o, v);
            }
            else
                ((FieldInfo)mi).SetValue(o, v);
        }

        static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(Vector3) || t == typeof(System.Drawing.Color);
        }

        static string ToText(object v)
        {
            switch (v)
            {
                // "R" formatting lets floats and doubles parse back to the same value.
                case Vector3 p: return string.Format(inv, "{0:R} {1:R} {2:R}", p.X, p.Y, p.Z);
                case System.Drawing.Color c: return c.ToArgb().ToString(inv);
                case DateTime d: return d.ToString("o", inv);
                case IFormattable f: return f.ToString(v is float ? "R" : v is double ? "R" : null, inv);
                default: return v.ToString();
            }
        }

        static object FromText(string s, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(Vector3))
            {
                // This splits on single spaces, matching the format ToText writes.
                var p = s.Split(' ');
                return new Vector3(float.Parse(p[0], inv), float.Parse(p[1], inv), float.Parse(p[2], inv));
            }
            if (t == typeof(System.Drawing.Color)) return System.Drawing.Color.FromArgb(int.Parse(s, inv));
            // RoundtripKind keeps the DateTimeKind written by the "o" format.
            if (t == typeof(DateTime)) return DateTime.Parse(s, inv, DateTimeStyles.RoundtripKind);
            return Convert.ChangeType(s, t, inv);
        }

        static void WriteMember(XElement el, (MemberInfo member, string name) m, object o)
        {
            object v = GetValue(m.member, o);
            // Null members are not written. On read, such a member keeps the value its constructor
            // gave it.
            if (v == null)
                return;
            Type declared = MemberType(m.member);
            if (IsSimple(declared))
                el.SetAttributeValue(m.name, ToText(v));
            else
                el.Add(WriteValue(new XElement(m.name), v, declared));
        }

        static void ReadMember(XElement el, (MemberInfo member, string name) m, object o)
        {
            Type declared = MemberType(m.member);
            if (IsSimple(declared))
            {
                XAttribute a = el.Attribute(m.name);
                if (a != null)
                    SetValue(m.member, o, FromText(a.Value, declared));
            }
            else
            {
                XElement child = el.Element(m.name);
                if (child != null)
                    SetValue(m.member, o, ReadValue(child, declared));
            }
        }

        static XElement WriteValue(XElement el, object v, Type declared)
        {
            Type type = v.GetType();
            // The type is recorded only when the runtime type differs from the declared one. A
            // boxed Nullable<T> has runtime type T, so a declared T? holding T needs no type
            // attribute.
            if (type != declared && !(Nullable.GetUnderlyingType(declared) == type))
                el.SetAttributeValue(TypeAttribute, TypeName(type));
            if (IsSimple(type))
            {
                el.Value = ToText(v);
            }
            else if (v is DataTable table)
            {
                foreach (DataColumn c in table.Columns)
                    el.Add(new XElement("Column", new XAttribute("name", c.ColumnName), new XAttribute(TypeAttribute, TypeName(c.DataType))));
                foreach (DataRow r in table.Rows)
                {
                    var row = new XElement("Row");
                    foreach (DataColumn c in table.Columns)
                        if (r[c] != DBNull.Value)
                            row.Add(WriteValue(new XElement("Cell", new XAttribute("column", c.ColumnName)), r[c], c.DataType));
                    el.Add(row);
                }
            }
            else if (v is IDictionary dict)
            {
                Type[] args = type.GetGenericArguments();
                foreach (DictionaryEntry e in dict)
                {
                    // Keys are written as text and parsed back with FromText, so only simple key
                    // types round-trip.
                    var item = new XElement(ItemName, new XAttribute("key", ToText(e.Key)));
                    if (e.Value != null)
                        WriteValue(item, e.Value, args.Length == 2 ? args[1] : typeof(object));
                    el.Add(item);
                }
            }
            else if (v is IList list)
            {
                // Non-generic lists use object as the element type, so each of their items carries
                // a type attribute.
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                foreach (object x in list)
                    el.Add(x == null ? new XElement(ItemName, new XAttribute("null", true)) : WriteValue(new XElement(ItemName), x, elementType));
            }
            else
            {
                foreach (var m in Members(type))
                    WriteMember(el, m, v);
            }
            return el;
        }

        static object ReadValue(XElement el, Type declared)
        {
            XAttribute ta = el.Attribute(TypeAttribute);
            Type type = ta != null ? ResolveType(ta.Value) : (Nullable.GetUnderlyingType(declared) ?? declared);
            if (IsSimple(type))
                return FromText(el.Value, type);
            if (type == typeof(DataTable))
            {
                // The table's own name is not written; every table read back is named Coefficient.
                var table = new DataTable("Coefficient");
                foreach (XElement c in el.Elements("Column"))
                    table.Columns.Add((string)c.Attribute("name"), ResolveType((string)c.Attribute(TypeAttribute)));
                foreach (XElement r in el.Elements("Row"))
                {
                    DataRow row = table.NewRow();
                    foreach (XElement cell in r.Elements("Cell"))
                    {
                        DataColumn col = table.Columns[(string)cell.Attribute("column")];
                        row[col] = ReadValue(cell, col.DataType);
                    }
                    table.Rows.Add(row);
                }
                return table;
            }
            if (typeof(IDictionary).IsAssignableFrom(type))
            {
                var dict = (IDictionary)Activator.CreateInstance(type);
                Type[] args = type.GetGenericArguments();
                foreach (XElement item in el.Elements(ItemName))
                {
                    object key = FromText((string)item.Attribute("key"), args[0]);
                    dict[key] = ReadValue(item, args[1]);
                }
                return dict;
            }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                var items = el.Elements(ItemName).ToList();
                Array a = Array.CreateInstance(et, items.Count);
                for (int i = 0; i < items.Count; i++)
                    a.SetValue(items[i].Attribute("null") != null ? null : ReadValue(items[i], et), i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                Type et = type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                foreach (XElement item in el.Elements(ItemName))
                    list.Add(item.Attribute("null") != null ? null : ReadValue(item, et));
                return list;
            }
            // true allows a non-public parameterless constructor.
            object o = Activator.CreateInstance(type, true);
            foreach (var m in Members(type))
                ReadMember(el, m, o);
            return o;
        }

        static string TypeName(Type t)
        {
            // Types from this assembly and the core library are written as a bare full name; other
            // types get the assembly's simple name so Type.GetType can find them.
            return t.Assembly == typeof(ModelFile).Assembly || t.Assembly == typeof(object).Assembly ? t.FullName : t.FullName + ", " + t.Assembly.GetName().Name;
        }

        static Type ResolveType(string name)
        {
            // This assembly is searched first, then Type.GetType.
            Type t = typeof(ModelFile).Assembly.GetType(name) ?? Type.GetType(name);
            if (t == null)
                throw new InvalidDataException("Unknown type in model file: " + name);
            return t;
        }
    }
}
