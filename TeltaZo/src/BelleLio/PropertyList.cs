/*
 * Builds and caches, per type and flag pair, the list of members to serialize, keyed by serialized
 * name. Get walks from the given type up through its base types, stopping at Object or an excluded
 * type. It skips properties without a usable getter and names already taken. It records each
 * member's SerializeAttribute and whether its type, with Nullable<T> unwrapped, is serialized
 * natively. All reads and writes of the shared static cache happen under syncRoot, and one built
 * list is stored and returned to every later caller with the same key.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using TeltaZo;

namespace BelleLio
{
    /// <summary>
    /// 类型的可序列化field/property列表，按SerializeAttribute.order排序，并按类型缓存.
    /// </summary>
    internal class PropertyList
    {
        /// <summary>
        /// One chosen member with its SerializeAttribute, which is null when serializedOnly is
        /// false and the member carries none.
        /// </summary>
        internal class PropertyItem
        {
            internal MemberInfo member;
            internal SerializeAttribute attribute;
            /// <summary>
            /// True when the attribute asks for the native serializer or Serializer.IsAttribute
            /// accepts the member type, or T for a Nullable&lt;T&gt;.
            /// </summary>
            internal bool nativeSerialize;
            internal Type nullableType;//Property is a nullable type it is the property type，否则是默认的null

            internal bool IsNullable => nullableType != null;


        }
        internal Type type;
        /// <summary>
        /// Keyed by serialized name; the _names check in Get keeps each name to one member.
        /// </summary>
        internal Dictionary<string, PropertyItem> properties = new Dictionary<string, PropertyItem>();

        public PropertyList()
        {
        }

        /// <summary>
        /// Keyed by all three Get inputs, so one type with different flags gets separate lists.
        /// </summary>
        static Dictionary<CacheKey, PropertyList> cache = new Dictionary<CacheKey, PropertyList>();
        /// <summary>
        /// Filled lazily inside the lock on the first build; the base-type walk stops on reaching
        /// any type in it, so members of Attribute and its bases are never listed.
        /// </summary>
        static HashSet<Type> excludedTypes = null;
        static object syncRoot = new object();
        struct CacheKey
        {
            internal Type type;
            internal bool serializedOnly;
            internal bool attributeNames;
        }

        /// <param name="objectType"></param>
        /// <param name="serializedOnly">只包括有SerializeAttribute标记的成员.</param>
        /// <param name="attributeNames">不使用成员的原生名称.</param>
        internal static PropertyList Get(Type objectType, bool serializedOnly = true, bool attributeNames = false)
        {
            // CacheKey is a struct, so its default equality compares the type and both flags.
            CacheKey _flags = new CacheKey { type = objectType, serializedOnly = serializedOnly, attributeNames = attributeNames };
            // The first read is taken under the lock, since another thread may be writing the cache.
            PropertyList _alist;
            lock (syncRoot) _alist = ReflectUti.GetOrDefault(PropertyList.cache, _flags);

            if (_alist == null)//not cached
            {
                lock (syncRoot)
                {
                    if (_alist == null)//Create and set list.
                    {
                        if (excludedTypes == null)
                        {
                            excludedTypes = new HashSet<Type>();
                            excludedTypes.Add(typeof(Object));
                            excludedTypes.Add(typeof(Attribute));
                        }

                        _alist = new PropertyList();
                        HashSet<string> _names = new HashSet<string>();    //引用的名称集合

                        // Derived types are visited before their bases, so when both declare the
                        // same name the derived member is kept and the base one skipped: for B : A
                        // with Id on each, B.Id wins.
                        for (Type type = objectType; type != null && type != typeof(Object) && !excludedTypes.Contains(type); type = type.BaseType)
                        {
                            // Members without SerializeAttribute sort as order 0 and OrderBy is
                            // stable: orders 2, none, -1 come out as -1, none, 2.
                            var _ems = ReflectUti.EnumFields(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, false).OrderBy(u => !ReflectUti.HasAttribute<SerializeAttribute>(u) ? 0 : ReflectUti.Attribute<SerializeAttribute>(u).order);
                            foreach (var item in _ems)
                            {
                                //标准是支持get存取子
                                if (item is PropertyInfo && (((PropertyInfo)item).GetGetMethod(true) == null || ((PropertyInfo)item).GetGetMethod(true).GetParameters().Length > 0)) continue;
                                string _pname;
                                SerializeAttribute _pAttr = null;
                                if (serializedOnly)
                                {
                                    var _attr = ReflectUti.Attribute<SerializeAttribute>(item);
                                    // In this mode the name comes only from the attribute, so
                                    // unmarked members are left out.
                                    if (_attr == null || _names.Contains(_attr.name)) continue;
                                    _pname = _attr.name;
                                    _pAttr = _attr;
                                }
                                else
                                {
                                    // attributeNames=true passes nativeName=false, asking
                                    // ReflectUti.Name for the non-native name.
                                    _pname = ReflectUti.Name(item, nativeName: !attributeNames);
                                    // Members with no resolvable name, or whose name is already used, are left out of the list.
                                    if (_pname.IsNull() || _names.Contains(_pname)) continue;
                                    _pAttr = ReflectUti.Attribute<SerializeAttribute>(item);
                                }


                                _names.Add(_pname);
                                PropertyItem _p = new PropertyItem { member = item, attribute = _pAttr };
                                Type _type = ReflectUti.FieldType(item);
                                if (_type.IsValueType)
                                {
                                    // Only Nullable<T> gives a non-null result; the item then
                                    // describes T and IsNullable becomes true.
                                    Type _nullableType = Nullable.GetUnderlyingType(_type);
                                    if (_nullableType != null) { _p.nativeSerialize = Serializer.IsAttribute(_nullableType); _p.nullableType = _nullableType; _type = _nullableType; } //nullable类型处理
                                }
                                // The final value uses the attribute flag or the possibly
                                // unwrapped type and replaces the value set in the nullable
                                // branch.
                                _p.nativeSerialize =
                                    (_pAttr != null ? _pAttr.nativeSerializer : false)
                                    || Serializer.IsAttribute(_type);//独立property也根据类型判断

                                _alist.properties[_pname] = _p;
                            }
                        }

                        // The cache is written only under the lock; the list built here is
                        // returned below.
                        PropertyList.cache[_flags] = _alist;
                    }
                }
            }
            // The same instance goes to every caller with this key, so changes to it are seen by
            // all of them.
            return _alist;
        }
    }
}
