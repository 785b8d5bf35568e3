using System;
using System.Collections.Generic;
using System.Reflection;

namespace TeltaZo
{
    /// <summary>
    /// One member a serializer (or ReflectUti.CopyTo) goes through.
    /// </summary>
    internal class SerializeFieldDef
    {
        internal MemberInfo fi;
        internal SerializeAttribute sa;
        /// <summary>
        /// Type the attribute value is read as when isNullable: the underlying type of a Nullable member.
        /// </summary>
        internal Type ft;
        internal bool isNullable;
        /// <summary>
        /// Written as an attribute (a simple value) rather than as a child element.
        /// </summary>
        internal bool isAttribute;
    }

    /// <summary>
    /// Per-type cache of the members, by serialized name: with onlySerialize those marked
    /// [Serialize...], otherwise every field and property (onlyNamed: those an attribute names).
    /// A derived member hides a base member of the same name.
    /// </summary>
    internal class FieldList
    {
        static readonly Dictionary<(Type, bool, bool), FieldList> cache = new Dictionary<(Type, bool, bool), FieldList>();
        static readonly PropertyInfo saName = typeof(SerializeAttribute).GetProperty(nameof(SerializeAttribute.name));

        internal readonly Dictionary<string, SerializeFieldDef> fields = new Dictionary<string, SerializeFieldDef>();

        internal static FieldList Get(Type type, bool onlySerialize = true, bool onlyNamed = false)
        {
            lock (cache)
            {
                FieldList fl;
                if (!cache.TryGetValue((type, onlySerialize, onlyNamed), out fl))
                    cache[(type, onlySerialize, onlyNamed)] = fl = new FieldList(type, onlySerialize, onlyNamed);
                return fl;
            }
        }

        FieldList(Type type, bool onlySerialize, bool onlyNamed)
        {
            foreach (MemberInfo mi in type.EnumFields(ReflectUti.defaultPrivateBindingFlags, true))
            {
                if (mi is PropertyInfo pi && pi.GetIndexParameters().Length > 0)
                    continue;
                SerializeAttribute sa = mi.Attribute<SerializeAttribute>();
                if ((onlySerialize && (sa == null || mi.HasAttribute<NoSerializeAttribute>())) || (onlyNamed && mi.Name(null, false) == null))
                    continue;
                // An unnamed [Serialize] member is written under its own name.
                if (sa != null && sa.name == null)
                    saName.SetValue(sa, mi.Name);
                string name = sa != null ? sa.name : mi.Name;
                if (fields.ContainsKey(name))
                    continue;
                Type underlying = Nullable.GetUnderlyingType(mi.FieldType());
                fields[name] = new SerializeFieldDef
                {
                    fi = mi,
                    sa = sa,
                    ft = underlying ?? mi.FieldType(),
                    isNullable = underlying != null,
                    isAttribute = Serializer.IsAttribute(mi) || (underlying != null && Serializer.IsAttribute(underlying)),
                };
            }
        }
    }
}
