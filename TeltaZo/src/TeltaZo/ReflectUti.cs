/*
 * Keeps a lazily built registry that maps names to types, plus reflection helpers that work with
 * it. EnsureRegistered runs RegisterAll under a lock. RegisterAll adds fixed aliases, then walks
 * the loaded assemblies and registers each type under the name from its SerializeAttribute or
 * NameAttribute, plus any AlternateNamesAttribute names. FindType, TypeName, FindTypes and
 * GetDerived read that registry, and FindType forces a full rescan when a name is missing. Member
 * access goes through FindField, which caches name-to-member lookups per type, and through
 * SetValue, which sends every write through ConvertTo. ConvertTo, SetNull and IsNull share one
 * convention: MaxValue, NaN and the Defs values stand for a missing value of a non-nullable type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using TeltaZo;
using BelleLio;

namespace TeltaZo
{

    public static partial class ReflectUti
    {
        #region Costanti

        /// <summary>
        /// Public instance members only. FlattenHierarchy acts on static members, so without
        /// BindingFlags.Static it adds nothing here.
        /// </summary>
        public const BindingFlags defaultPublicBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy;
        /// <summary>
        /// Default for most member lookups in this class. Type.GetFields and GetMembers return
        /// private members only for the type they are called on, not for its base types, which is
        /// why FindField walks BaseType itself.
        /// </summary>
        public const BindingFlags defaultPrivateBindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        #endregion

        #region RegisterAssembly

        /// <summary>
        /// Forward map from registered name to type, filled by RegisterAlias and RegisterType.
        /// FindType can also store a null value under a name it failed to find, so a value here may
        /// be null.
        /// </summary>
        private static Dictionary<string, Type> aliases = new Dictionary<string, Type>();

        /// <summary>
        /// Reverse map used by TypeName and GetDerived. Only primary names are written here, never
        /// AlternateNamesAttribute names, and a later distinct name for the same type overwrites
        /// the earlier one.
        /// </summary>
        private static Dictionary<Type /*registered*/, string /*name*/> aliasesReverse = new Dictionary<Type, string>();

        /// <summary>
        /// Cache from short assembly name (the FullName text before the first comma) to assembly.
        /// FindAssembly rebuilds the whole map whenever a lookup misses.
        /// </summary>
        private static Dictionary<string, Assembly> assemblies = null;

        /// <summary>
        /// Cache for Attribute(Type, Type), keyed by (type, attribute type). It stores the found
        /// attribute or null, so a miss is also remembered. Access is locked on the dictionary
        /// itself.
        /// </summary>
        private static Dictionary<(Type, Type), object> attributes = new Dictionary<(Type, Type), object>();

        /// <summary>
        /// Cache for EnumFromName, keyed by a StubOptions holding the enum type, the search text
        /// and the ignoreCase flag. It is guarded by locking on the dictionary.
        /// </summary>
        private static Dictionary<StubOptions, object> methodTypeBackup = new Dictionary<StubOptions, object>();

        /// <summary>
        /// Full names of the assemblies RegisterAssembly has already handled, so repeated calls and
        /// AssemblyLoad events for the same assembly return early.
        /// </summary>
        private static HashSet<string> processAssemblies = new HashSet<string>();

        /// <summary>
        /// True while RegisterAll runs. A non-forced EnsureRegistered then returns at once instead
        /// of waiting for the scan or starting another one.
        /// </summary>
        private static bool registerAssembliesActive = false;

        private static Random rnd = new Random();

        /// <summary>
        /// Cache for FindField(Type, ...), keyed by (type, field path) and storing the member or
        /// null. The key does not include the flags, so the flags of the first lookup for a pair
        /// decide what later lookups get.
        /// </summary>
        private static Dictionary<(Type type, string field), MemberInfo> fields = new Dictionary<(Type type, string field), MemberInfo>();
        /// <summary>
        /// Shared empty arrays for Create&lt;T&gt;, used to look up and invoke a public
        /// parameterless constructor without allocating each time.
        /// </summary>
        private static Type[] emptyTypeArray = new Type[0] { };
        private static object[] emptyObjectArray = new object[0] { };

        /// <summary>
        /// Fills the registry once, using a double-checked pattern. Without force it returns when
        /// any alias exists or a scan is running, and repeats the same test inside the lock so a
        /// thread that waited does not scan again. With force it always rescans. Exceptions from
        /// RegisterAll are swallowed, so whatever was registered before a failure stays.
        /// </summary>
        private static void EnsureRegistered(Boolean force)
        {
            if (force == false)
                if (aliases.Count > 0 || registerAssembliesActive == true)
                    return;
            // The lock serializes scans across threads.
            lock (aliasesReverse)
            {
                if (force == false)
                    if (aliases.Count > 0 || registerAssembliesActive == true)
                        return;

                // The flag is set before the scan and cleared in finally, so a failure inside
                // RegisterAll cannot leave it stuck at true.
                registerAssembliesActive = true;

                try
                {
                    RegisterAll();
                }
                catch (Exception)
                {
                    //ignore
                }
                finally
                {
                    registerAssembliesActive = false;
                }
            }
        }

        /// <summary>
        /// Gathers the assemblies, then registers the fixed aliases before any type. Because
        /// RegisterAlias and RegisterType keep the first entry for a name, these aliases win over
        /// any type that later claims the same name. Each call also attaches another AssemblyLoad
        /// handler; repeat handling is cut short by processAssemblies.
        /// </summary>
        private static void RegisterAll()
        {

            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies().ToList();
            // With loadFolderAssemblies set, files in RelativeSearchPath that match a pattern from
            // EmulatorFactory's table are loaded by assembly name. A matching file that is not an
            // assembly makes GetAssemblyName throw, which ends RegisterAll early; EnsureRegistered
            // swallows that exception.
            if (loadFolderAssemblies)
            {
                if (!AppDomain.CurrentDomain.RelativeSearchPath.IsNull())
                    Directory.GetFiles(AppDomain.CurrentDomain.RelativeSearchPath, BaseLibNet2020.EmulatorFactory.GetString(14780)).ToList()
                      .ForEach(file => loadedAssemblies.Add(AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(file))));
            }
            // The same folder load for BaseDirectory. An assembly found in both folders is added
            // to the list twice, and RegisterAssembly skips the second copy.
            if (loadFolderAssemblies)
            {
                if (!AppDomain.CurrentDomain.BaseDirectory.IsNull())
                    Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, BaseLibNet2020.EmulatorFactory.GetString(14780)).ToList()
                      .ForEach(file => loadedAssemblies.Add(AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(file))));
            }

            // Short aliases taken from EmulatorFactory's table; two of them map to long.
            RegisterAlias(BaseLibNet2020.EmulatorFactory.GetString(14791), typeof(int));
            RegisterAlias(BaseLibNet2020.EmulatorFactory.GetString(14802), typeof(long));
            RegisterAlias(BaseLibNet2020.EmulatorFactory.GetString(14813), typeof(double));
            RegisterAlias(BaseLibNet2020.EmulatorFactory.GetString(14826), typeof(float));
            RegisterAlias(BaseLibNet2020.EmulatorFactory.GetString(14837), typeof(decimal));
            RegisterAlias(BaseLibNet2020.EmulatorFactory.GetString(14852), typeof(long));
            RegisterAlias(BaseLibNet2020.EmulatorFactory.GetString(14861), typeof(string));

            // CLR names such as "Int32" and "String" are registered as well. They also set the
            // reverse entries, so for long the reverse name follows the "Int64" registration,
            // unless one of the earlier strings already took that name.
            RegisterAlias(typeof(int).Name, typeof(int));
            RegisterAlias(typeof(long).Name, typeof(long));
            RegisterAlias(typeof(double).Name, typeof(double));
            RegisterAlias(typeof(float).Name, typeof(float));
            RegisterAlias(typeof(decimal).Name, typeof(decimal));
            RegisterAlias(typeof(string).Name, typeof(string));
            // Registers the type resolved from a runtime handle under its own Name.
            RegisterAlias(Type.GetTypeFromHandle(SymbolType.DisableReference()).Name, Type.GetTypeFromHandle(SymbolType.DisableReference()));

            // GetEntryAssembly can return null in some hosts, hence the check.
            if (Assembly.GetEntryAssembly() != null)
                RegisterAssembly(Assembly.GetEntryAssembly());

            RegisterAssembly(Assembly.GetExecutingAssembly());

            // The domain is listed again here because the folder loads above may have added
            // assemblies since the first list was taken.
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                RegisterAssembly(asm);

            foreach (var asm in loadedAssemblies)
                RegisterAssembly(asm);

            // Assemblies loaded from now on are registered as they arrive.
            AppDomain.CurrentDomain.AssemblyLoad += (object sender, AssemblyLoadEventArgs args) => RegisterAssembly(args.LoadedAssembly);
        }

        /// <summary>
        /// Costruisce l'albero delle varie classi assegnandogli il nome
        /// </summary>
        public static void RegisterAssembly(Assembly assembly)
        {
            // Skips null, assemblies whose full name starts with one of three prefixes from
            // EmulatorFactory's table, assemblies already processed, and GAC assemblies.
            if (assembly == null ||
                assembly.FullName.StartsWith(BaseLibNet2020.EmulatorFactory.GetString(14874)) ||
                assembly.FullName.StartsWith(BaseLibNet2020.EmulatorFactory.GetString(14889)) ||
                assembly.FullName.StartsWith(BaseLibNet2020.EmulatorFactory.GetString(14910)) ||
                processAssemblies.Contains(assembly.FullName) ||
                assembly.GlobalAssemblyCache)
            {
                return;
            }

            // Recorded before the scan, so an assembly is never scanned twice, even if this scan
            // fails partway.
            var added = processAssemblies.Add(assembly.FullName);

            // GetTypesSecure returns whatever types could be loaded. Each registration is wrapped
            // on its own, so one failing type does not stop the rest.
            foreach (var type in GetTypesSecure(assembly))
            {
                try
                {
                    RegisterType(type);
                }
                catch
                {
                    // Ignore
                }
            }
        }

        /// <summary>
        /// The first registration of a name wins. A null type records the name with no reverse
        /// entry. For a type registered under several names, the reverse entry ends up pointing at
        /// the last one.
        /// </summary>
        private static void RegisterAlias(string name, System.Type type)
        {
            if (aliases.ContainsKey(name))
                return;
            aliases[name] = type;
            if (type != null)
                aliasesReverse[type] = name;
        }

        /// <summary>
        /// Registers a type only through its attributes. A SerializeAttribute name comes first, and
        /// NameAttribute is read only when there is no SerializeAttribute or its name is empty. A
        /// type with neither gets no entry at all, so FindType cannot reach it by FullName or Name,
        /// even though the guard below tests FullName.
        /// </summary>
        private static void RegisterType(Type type)
        {
            if (type == null)
                return;
            var typeName = type.FullName;
            if (typeName.StartsWith(BaseLibNet2020.EmulatorFactory.GetString(14874)))
                return;
            if (aliases.ContainsKey(typeName))
                return;

            try
            {
                // Uses the uncached Attribute<T>(Type) overload, so each registration reads the
                // custom attributes afresh.
                var serializeAttribute = type.Attribute<SerializeAttribute>();
                if (serializeAttribute != null && !serializeAttribute.name.IsNull())
                {
                    if (!aliases.ContainsKey(serializeAttribute.name))
                    {
                        aliases[serializeAttribute.name] = type;
                        aliasesReverse[type] = serializeAttribute.name;
                    }
                }
                else
                {
                    var nameAttribute = type.Attribute<NameAttribute>();
                    if (nameAttribute != null)
                    {
                        if (!nameAttribute.name.IsNull())
                        {
                            if (!aliases.ContainsKey(nameAttribute.name))
                            {
                                aliases[nameAttribute.name] = type;
                                aliasesReverse[type] = nameAttribute.name;
                            }

                        }
                    }
                }
            }
            catch
            {
            }

            // A separate try, so a failure while reading the naming attributes does not stop the
            // alternate names from being registered.
            try
            {
                var alternateNamesAttribute = type.Attribute<AlternateNamesAttribute>();
                if (alternateNamesAttribute != null)
                    foreach (var name in alternateNamesAttribute.names)
                        if (!aliases.ContainsKey(name))
                            aliases[name] = type;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Restituisce il nome registrato
        /// </summary>
        public static String FriendlyName(this Type type, Boolean onlyFriendly = false)
        {
            // A null type gives null when onlyFriendly is set, otherwise a fixed string from
            // EmulatorFactory's table.
            if (type == null)
                return onlyFriendly ? null : BaseLibNet2020.EmulatorFactory.GetString(10967);
            // Reads NameAttribute before SerializeAttribute, which is the reverse of
            // RegisterType's order. It reads the attributes directly and does not consult the
            // registry.
            var n = type.Attribute<NameAttribute>();
            if (n != null)
                if (!n.name.IsNull())
                    return n.name;
            var s = type.Attribute<SerializeAttribute>();
            if (s != null)
                if (!s.name.IsNull())
                    return s.name;
            // With onlyFriendly set, a reference type other than string that has no named
            // attribute gives null. Value types and string fall back to Name.
            return onlyFriendly && !type.IsValueType && type != typeof(string) ? null : type.Name;
        }

        /// <summary>
        /// Restituisce il nome registrato o il nome comune
        /// </summary>
        public static String TypeName(this Type type)
        {
            // Makes sure the registry is filled before reading the reverse map. A null type throws
            // from the dictionary lookup.
            EnsureRegistered(false);

            if (aliasesReverse.ContainsKey(type))
                return aliasesReverse[type];
            return type.Name;
        }

        /// <summary>
        /// Resolves a registered name, rescanning all assemblies once when the name is missing.
        /// </summary>
        public static Type FindType(String name)
        {
            // Names that the IsNull extension rejects give null before any registry work.
            if (name.IsNull())
                return null;

            EnsureRegistered(false);

            // A miss triggers a forced rescan, which also picks up assemblies loaded since the
            // last scan.
            if (!aliases.ContainsKey(name))
                EnsureRegistered(true);

            if (aliases.ContainsKey(name))
                return aliases[name];

            // A name still missing is stored with a null value. Later calls then find the key and
            // return null without another forced rescan.
            aliases[name] = null;
            return aliases[name];

        }

        /// <summary>
        /// A lazy iterator, so registration only happens when enumeration starts.
        /// </summary>
        public static IEnumerable<System.Type> FindTypes(String search)
        {
            if (search.IsNull())
                yield break;

            // The wildcard pattern becomes a regex through StringUti. Results can include null
            // values stored by FindType misses, and the same type again for each of its names.
            var searchPattern = StringUti.WildcardToRegex(search);

            ReflectUti.EnsureRegistered(false);

            foreach (var kv in aliases)
                if (Regex.IsMatch(kv.Key, searchPattern))
                    yield return kv.Value;
        }


        /// <summary>
        /// Looks up a loaded assembly by short name. On a miss it rebuilds the map from the current
        /// domain; if several assemblies share a short name, the last one listed wins.
        /// </summary>
        public static System.Reflection.Assembly FindAssembly(String Name)
        {
            if (assemblies == null || !assemblies.ContainsKey(Name))
            {
                var loaded = new Dictionary<System.String, System.Reflection.Assembly>();
                foreach (var ass in System.AppDomain.CurrentDomain.GetAssemblies())
                    try
                    {
                        // The key is the simple name: a full name such as "Foo, Version=...,
                        // Culture=..." is stored as "Foo".
                        loaded[ass.FullName.Split(',')[0]] = ass;
                    }
                    catch
                    {
                    }
                assemblies = loaded;
            }

            if (assemblies.ContainsKey(Name))
                return assemblies[Name];

            return null;
        }

        /// <summary>
        /// Max lineare sicuro
        /// </summary>
        public static T Max<T>(this IEnumerable<T> enumerable, T def)
        {
            // def is used only for a null or empty sequence and is never compared with the items,
            // so Max on [1, 2] with def 5 returns 2.
            if (enumerable == null)
                return def;
            return enumerable.DefaultIfEmpty(def).Max();
        }

        /// <summary>
        /// Max lineare sicuro
        /// </summary>
        public static TResult Max<T, TResult>(this IEnumerable<T> enumerable, System.Func<T, TResult> func, TResult def)
        {
            // The sequence is enumerated twice, once by Any and once by Max, so a one-shot
            // sequence must not be passed here.
            if (enumerable == null || !enumerable.Any())
                return def;
            return enumerable.Max(func);
        }

        #endregion

        #region Type

        /// <summary>
        /// Verifica se il type o il suo parentType corrispondono
        /// </summary>
        public static bool IsOrSubclassOf(this Type type, Type parentType)
        {
            // True when type equals parentType, derives from it, or implements it when parentType
            // is an interface. A null parentType throws.
            return parentType.IsAssignableFrom(type) || type.IsSubclassOf(parentType);
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static object Attribute(this MethodInfo mi, Type attr)
        {
            // Returns the first custom attribute, inherited ones included, whose runtime type is
            // attr, derives from attr, or is a base of attr. The last case comes from calling
            // IsAssignableFrom on the attribute's own type.
            if (mi == null)
                return null;

            foreach (var ca in mi.GetCustomAttributes(true))
                if (ca.GetType().IsAssignableFrom(attr) || ca.GetType().IsSubclassOf(attr))
                {
                    return ca;
                }
            return null;
        }

        /// <summary>
        /// Yields only registered types that strictly derive from type. It does not call
        /// EnsureRegistered, so it is empty until the registry has been filled. Interface
        /// implementers are not returned, because IsSubclassOf does not follow interfaces.
        /// </summary>
        public static IEnumerable<Type> GetDerived(this Type type)
        {
            if (type == null)
                yield break;
            foreach (var itemType in ReflectUti.aliasesReverse.Keys)
                if (itemType.IsSubclassOf(type))
                    yield return itemType;
        }

        /// <summary>
        /// Writes the "missing" value for the member's type: MaxValue for int, long and decimal,
        /// NaN for float and double, and the Defs values for DateTime and TimeSpan, which match
        /// what ConvertTo returns for missing input. Other types get null, and any error from that
        /// write is swallowed.
        /// </summary>
        public static void SetNull(this MemberInfo mi, Object o)
        {
            if (FieldType(mi) == typeof(int))
                SetValue(mi, o, Int32.MaxValue);
            else
            if (FieldType(mi) == typeof(long))
                SetValue(mi, o, Int64.MaxValue);
            else
            if (FieldType(mi) == typeof(float))
                SetValue(mi, o, Single.NaN);
            else
            if (FieldType(mi) == typeof(double))
                SetValue(mi, o, Double.NaN);
            else
            if (FieldType(mi) == typeof(decimal))
                SetValue(mi, o, Decimal.MaxValue);
            else
            if (FieldType(mi) == typeof(DateTime))
                SetValue(mi, o, Defs.NullDateTime);
            else
            if (FieldType(mi) == typeof(TimeSpan))
                SetValue(mi, o, Defs.NullTimeSpan);
            else
                try
                {
                    SetValue(mi, o, null);
                }
                catch
                {
                }
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static object Attribute(this Type type, Type attr)
        {
            // Cached attribute lookup using the same two-way match as the other Attribute
            // overloads. Both hits and misses are stored under (type, attr), so later calls skip
            // GetCustomAttributes entirely.
            if (type == null)
                return null;

            lock (attributes)
            {
                // ContainsKey is tested rather than the stored value, so a cached null miss
                // returns null without another scan.
                if (attributes.ContainsKey((type, attr)))
                    return attributes.GetOrDefault((type, attr), null);
                foreach (var ca in type.GetCustomAttributes(true))
                    if (ca.GetType().IsAssignableFrom(attr) || ca.GetType().IsSubclassOf(attr))
                    {
                        attributes[(type, attr)] = ca;
                        return ca;
                    }
                attributes[(type, attr)] = null;
            }
            return null;
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static bool HasAttribute<T>(this object o) where T : Attribute
        {
            // Goes through HasAttribute(object, Type): a MemberInfo is checked on its own
            // attributes, and any other object on its runtime type.
            return HasAttribute(o, typeof(T));
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static bool HasAttribute<T>(this Type type) where T : Attribute
        {
            // Binds to HasAttribute(Type, Type), which uses IsDefined. That matches T and its
            // subclasses only, unlike the two-way match of the Attribute helpers.
            return HasAttribute(type, typeof(T));
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static bool HasAttribute<T>(this MemberInfo mi) where T : Attribute
        {
            // Binds to the class-constrained Attribute<T>(MemberInfo) overload, so the two-way
            // match applies here.
            return Attribute<T>(mi) != null;
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static T Attribute<T>(this Type type) where T : Attribute
        {
            // Uncached, and type must not be null. The match also accepts an attribute whose type
            // is a base of T, and the result goes through "as T".
            var attr = typeof(T);
            foreach (var ca in type.GetCustomAttributes(true))
            {
                var attrType = ca.GetType();
                if (attrType == attr || attrType.IsAssignableFrom(attr) || attrType.IsSubclassOf(attr))
                    return ca as T;
            }
            return default;
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static T Attribute<T>(this MethodInfo mi) where T : Attribute
        {
            // Same matching as the Type overload, applied to a method's attributes, inherited ones
            // included.
            var attr = typeof(T);
            foreach (var ca in mi.GetCustomAttributes(true))
            {
                var attrType = ca.GetType();
                if (attrType == attr || attrType.IsAssignableFrom(attr) || attrType.IsSubclassOf(attr))
                    return ca as T;
            }
            return default;
        }

        /// <summary>
        /// Cerca un attributo e lo restituisce come classe
        /// </summary>
        public static T Attribute<T>(this MemberInfo mi) where T : class
        {
            // T only needs to be a class, so an interface can be passed and is handled by the
            // interface branch of Attribute(MemberInfo, Type).
            return mi.Attribute(typeof(T)) as T;
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        public static object Attribute(this MemberInfo mi, Type type)
        {
            // For a class, matches an attribute whose type is the class, derives from it, or is a
            // base of it. For an interface, the first attribute whose type has that interface
            // according to SirioUti is returned.
            if (!type.IsInterface)
            {
                var attr = type;
                foreach (var ca in mi.GetCustomAttributes(true))
                {
                    var attrType = ca.GetType();
                    if (attrType == attr || attrType.IsAssignableFrom(attr) || attrType.IsSubclassOf(attr))
                        return ca;
                }
            }
            else
            {
                foreach (var ca in mi.GetCustomAttributes(true))
                {
                    if (SirioUti.HasInterface(ca.GetType(), type))
                        return ca;
                }
            }

            return null;
        }


        /// <summary>
        /// Cerca il primo metodo statico corrispondente
        /// </summary>
        public static System.Reflection.MethodInfo StaticMethod(this Type type, String name, BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
        {
            // Returns the first method with that name in GetMethods order, ignoring overloads.
            // Reflection does not promise any order, so overloaded names give no fixed choice.
            foreach (var met in type.GetMethods(flags))
            {
                if (met.Name == name)
                    return met;
            }
            return null;
        }

        #endregion

        #region attribute

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        [Obsolete("usa Attribute(...")]
        public static T FindAttribute<T>(this MethodInfo mi) where T : Attribute
        {
            // For FieldInfo and PropertyInfo the Attribute<T> call binds to the MemberInfo
            // overload, so all three wrappers share its matching rules.
            return mi.Attribute<T>();
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        [Obsolete("usa Attribute(...")]
        public static T FindAttribute<T>(this FieldInfo fi) where T : Attribute
        {
            return fi.Attribute<T>();
        }

        /// <summary>
        /// Cerca un attributo
        /// </summary>
        [Obsolete("usa Attribute(...")]
        public static T FindAttribute<T>(this PropertyInfo pi) where T : Attribute
        {
            return pi.Attribute<T>();
        }

        #endregion

        #region Reflect

        /// <summary>
        /// Restituisce il valore di un campo dato il nome
        /// </summary>
        public static T GetValue<T>(this object obj, String fieldName, BindingFlags flags = defaultPrivateBindingFlags)
        {
            // A null result becomes default(T). Otherwise the cast unboxes exactly, so reading a
            // boxed long as int throws InvalidCastException.
            var o = obj.GetValue(fieldName, flags);
            if (o == null)
                return default;
            return (T)o;
        }

        /// <summary>
        /// Restituisce il valore di un campo dato il nome
        /// </summary>
        public static object GetValue(this object obj, String fieldName, BindingFlags flags = defaultPrivateBindingFlags)
        {
            // Reads a member of obj by its attribute-aware name. It returns null for a null obj,
            // for a member that is not found, and when the read fails.
            if (obj == null)
                return null;

            var field = FindField(obj.GetType(), fieldName);
            if (field == null)
                return null;

            return GetValue(field, obj);
        }


        /// <summary>
        /// Restituisce il valore di un campo dato il nome
        /// </summary>
        public static T GetValue<T>(this MemberInfo mi, Object obj)
        {
            // A null obj gives default(T), so static members cannot be read through this overload.
            // The cast has the same exact-unboxing rule as GetValue<T>.
            if (obj == null)
                return default;
            return (T)mi.GetValue(obj);
        }

        /// <summary>
        /// Restituisce il valore di un campo dato il nome
        /// </summary>
        public static void SetObjectValue(this object obj, String fieldName, object value, BindingFlags flags = defaultPrivateBindingFlags)
        {
            // Silently does nothing for a null obj or a member that is not found.
            if (obj == null)
                return;

            var field = FindField(obj.GetType(), fieldName);
            if (field == null)
                return;

            // Convert.ChangeType runs before SetValue's own ConvertTo. It throws for inputs it
            // cannot convert, such as null into a value type or any value into a Nullable type, so
            // ConvertTo's fallbacks are never reached for those.
            SetValue(field, obj, Convert.ChangeType(value, FieldType(field)));
        }

        /// <summary>
        /// Restituisce true se può esser letto
        /// </summary>
        public static bool CanRead(this System.Reflection.MemberInfo mi)
        {
            try
            {
                // Fields count as readable; properties defer to CanRead. Methods, events and null
                // match no case and give false.
                switch (mi)
                {
                    case System.Reflection.FieldInfo fi:
                        return true;
                    case System.Reflection.PropertyInfo pi:
                        return pi.CanRead;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Restituisce true se può esser scritto
        /// </summary>
        public static bool CanWrite(this System.Reflection.MemberInfo mi)
        {
            try
            {
                // Fields, readonly ones included, report true. Properties defer to CanWrite, and
                // anything else gives false.
                switch (mi)
                {
                    case System.Reflection.FieldInfo fi:
                        return true;
                    case System.Reflection.PropertyInfo pi:
                        return pi.CanWrite;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Restituisce il valore di un campo dato il nome
        /// </summary>
        public static object GetValue(this System.Reflection.MemberInfo mi, object o)
        {
            // Every exception is swallowed, so null can mean a null value, a wrong target, an
            // indexed property, or a getter that threw.
            try
            {
                switch (mi)
                {
                    case System.Reflection.FieldInfo fi:
                        return fi.GetValue(o);
                    case System.Reflection.PropertyInfo pi:
                        return pi.GetValue(o);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Restituisce true se può solo essere letto
        /// </summary>
        public static bool IsReadOnly(this MemberInfo mi)
        {
            // Fields are never read-only here, even initonly ones. Properties are read-only
            // without a setter. Any other member, or null, counts as read-only.
            if (mi is FieldInfo fi)
            {
                return false;
            }

            if (mi is PropertyInfo pi)
            {
                return !pi.CanWrite;
            }

            return true;
        }


        /// <summary>
        /// Assegna il valore ad un campo dato il nome
        /// </summary>
        public static void SetValue(this System.Reflection.MemberInfo mi, object o, object value)
        {
            // Every write goes through ConvertTo for the member's type. For an int member, "12"
            // becomes 12 through ToInt, and null becomes Int32.MaxValue. A property without a
            // setter is skipped silently, other member kinds are ignored, and exceptions from the
            // set itself propagate.
            switch (mi)
            {
                case System.Reflection.FieldInfo fi:
                    fi.SetValue(o, ConvertTo(value, FieldType(mi)));
                    break;

                case System.Reflection.PropertyInfo pi:
                    if (pi.CanWrite)
                        pi.SetValue(o, ConvertTo(value, FieldType(mi)), null);
                    break;
            }
        }

        /// <summary>
        /// Converte il valore
        /// </summary>
        public static T ConvertTo<T>(this object value)
        {
            // For a value-type T, a null result, such as an enum name that was not found, throws
            // NullReferenceException when it is unboxed.
            return (T)ConvertTo(value, typeof(T));
        }

        /// <summary>
        /// Converte il valore
        /// </summary>
        public static T ConvertTo<T>(this object value, T defaultValue)
        {
            // Falls back to defaultValue whenever the converted value passes the object IsNull
            // check. That covers null, DBNull, and whatever Defs treats as null for numbers.
            T v = (T)ConvertTo(value, typeof(T));
            if (!v.IsNull())
                return v;
            return defaultValue;
        }

        /// <summary>
        /// Converte il valore
        /// </summary>

        public static object ConvertTo(this Object value, Type target)
        {
            // Converts value to target using the class's rules. Nullable<T> is reduced to T first,
            // and nullable records whether null is allowed: true for Nullable<T> and for reference
            // types. When null is not allowed, a value that cannot be converted becomes that
            // type's sentinel instead.
            var hasNullableSupport = Nullable.GetUnderlyingType(target) != null;
            target = Nullable.GetUnderlyingType(target) ?? target;
            var nullable = hasNullableSupport || target.IsValueType == false;

            // null and DBNull skip all conversions and go straight to the fallback at the end.
            if (value != null && value != System.DBNull.Value)
            {
                var tyF = value.GetType();
                // A value already assignable to target is returned as it is, without being copied
                // or converted.
                if (tyF == target || target.IsAssignableFrom(tyF))
                {
                    return value;
                }
                // Casts truncate toward zero, so 3.9 gives 3, and an out-of-range decimal throws
                // OverflowException. A source type not listed, such as bool, gives Int32.MaxValue
                // for int and null for int?.
                if (target == typeof(int))
                {
                    if (value is System.Double)
                        return (int)(System.Double)value;
                    if (value is System.Decimal)
                        return (int)(System.Decimal)value;
                    if (value is System.Single)
                        return (int)(System.Single)value;
                    if (value is System.Int64)
                        return (int)(System.Int64)value;
                    if (value is System.Int32)
                        return (int)(System.Int32)value;
                    // The string goes through ToInt with 0 as its fallback argument.
                    if (value is String valueString)
                        return valueString.ToInt(0);
                    if (!nullable)
                        return Int32.MaxValue;
                    return null;
                }
                // Same scheme as int, with Int64.MaxValue as the sentinel.
                if (target == typeof(long))
                {
                    if (value is System.Double)
                        return (long)(System.Double)value;
                    if (value is System.Decimal)
                        return (long)(System.Decimal)value;
                    if (value is System.Single)
                        return (long)(System.Single)value;
                    if (value is System.Int64)
                        return (long)(System.Int64)value;
                    if (value is System.Int32)
                        return (long)(System.Int32)value;
                    if (value is String valueString)
                        return valueString.ToLong(0);
                    if (!nullable)
                        return Int64.MaxValue;
                    return null;
                }
                if (target == typeof(double))
                {
                    if (tyF == typeof(int))
                        return (System.Double)(int)value;
                    if (tyF == typeof(long))
                        return (System.Double)(long)value;
                    if (tyF == typeof(decimal))
                        return (System.Double)(System.Decimal)value;
                    if (tyF == typeof(float))
                        return (System.Double)(System.Single)value;
                    if (tyF == typeof(double))
                        return (Double)value;
                    if (value is String valueString)
                        return valueString.ToDoubleUSA(0);
                    if (!nullable)
                        return Double.NaN;
                    return null;
                }
                // A double that is NaN, infinite or out of range throws OverflowException when
                // cast to decimal. A string is parsed as a double first, so it keeps only double
                // precision.
                if (target == typeof(decimal))
                {
                    if (tyF == typeof(int))
                        return (Decimal)(int)value;
                    if (tyF == typeof(long))
                        return (System.Decimal)(long)value;
                    if (tyF == typeof(double))
                        return (Decimal)(Double)value;
                    if (tyF == typeof(float))
                        return (Decimal)(System.Single)value;
                    if (tyF == typeof(decimal))
                        return value;
                    if (value is String valueString)
                        return (Decimal)valueString.ToDoubleUSA(0);
                    if (!nullable)
                        return Decimal.MaxValue;
                    return null;
                }
                // Same scheme as double, narrowed to float, with NaN as the sentinel.
                if (target == typeof(float))
                {
                    if (tyF == typeof(int))
                        return (System.Single)(int)value;
                    if (tyF == typeof(long))
                        return (System.Single)(long)value;
                    if (tyF == typeof(decimal))
                        return (System.Single)(System.Decimal)value;
                    if (tyF == typeof(double))
                        return (System.Single)(Double)value;
                    if (tyF == typeof(float))
                        return value;
                    if (value is String valueString)
                        return (System.Single)valueString.ToDoubleUSA(0);
                    if (!nullable)
                        return Single.NaN;
                    return null;
                }
                // A string is resolved by EnumFromName, which matches only attribute-given names
                // and can return null even for a non-nullable enum. Primitive numbers and decimals
                // go through Enum.ToObject. Other sources fall through to the fallback at the end.
                if (target.IsEnum)
                {
                    if (value is String valueString)
                        return EnumFromName(target, valueString);
                    if (tyF.IsPrimitive || value is Decimal)
                        return Enum.ToObject(target, Convert.ToInt64(value));
                }
                // A string source is converted with Convert.ChangeType. A failure is caught and
                // replaced by null or by Defs.NullTimeSpan.
                if (target == typeof(TimeSpan))
                {
                    if (tyF == typeof(string))
                    {
                        Object convert = null;
                        try
                        {
                            convert = Convert.ChangeType(value, target);
                        }
                        catch
                        {
                        }

                        return convert == null ? (nullable ? null : (Object)Defs.NullTimeSpan) : convert;
                    }
                }
                // Convert.ChangeType parses the string with the current culture. A failure gives
                // null or Defs.NullDateTime.
                if (target == typeof(DateTime))
                {
                    if (tyF == typeof(string))
                    {
                        Object convert = null;
                        try
                        {
                            convert = Convert.ChangeType(value, target);
                        }
                        catch
                        {
                        }

                        return convert == null ? (nullable ? null : (Object)Defs.NullDateTime) : convert;
                    }
                }
            }
            // Reached for null input and for cases no branch handled. Nullable targets get null,
            // the numeric and date targets get their sentinels, and any other value type, such as
            // bool or Guid, gets null.
            if (nullable)
                return null;

            if (target == typeof(int))
                return Int32.MaxValue;
            if (target == typeof(long))
                return Int64.MaxValue;
            if (target == typeof(double))
                return Double.NaN;
            if (target == typeof(decimal))
                return Decimal.MaxValue;
            if (target == typeof(float))
                return Single.NaN;
            if (target == typeof(DateTime))
                return Defs.NullDateTime;
            if (target == typeof(TimeSpan))
                return Defs.NullTimeSpan;
            return null;
        }

        /// <summary>
        /// Restituisce il tipo del campo
        /// </summary>
        public static Type FieldType(this MemberInfo mi)
        {
            // Gives the declared type of a field or property, and null for any other member kind.
            switch (mi)
            {
                case FieldInfo fi:
                    return fi.FieldType;
                case PropertyInfo pi:
                    return pi.PropertyType;
            }
            return null;
        }

        /// <summary>
        /// Cerca il campo di un tipo
        /// </summary>
        public static MemberInfo FindField(this Type type, String field, BindingFlags flags = defaultPrivateBindingFlags)
        {
            // Finds a member by name on a type, using the cache. The cache is checked again inside
            // the lock so two threads do not both fill the same key.
            if (type == null)
                return null;

            var k = (type, field);
            if (!fields.ContainsKey(k))
            {
                lock (fields)
                {
                    if (!fields.ContainsKey(k))
                    {
                        var dot = field.IndexOf(".");
                        // A dotted path resolves its first segment, then the rest on that member's
                        // declared type. For example, "Address.City" looks up Address on type,
                        // then City on Address's declared type, and the result is cached under the
                        // full path. A missing segment caches null.
                        if (dot >= 0)
                        {
                            var f1 = field.Substring(0, dot);
                            var t = FindField(type, f1, flags);
                            fields[k] = t == null ? null : FindField(t.FieldType(), field.Substring(dot + 1), flags);
                        }
                        else
                        {
                            var find = false;
                            // Only members declared at this level are scanned, because recursive
                            // is false. Names are compared through Name(), which prefers
                            // NameAttribute, then SerializeAttribute, then VisibleAttribute, so a
                            // renamed member is not found by its CLR name.
                            foreach (var mi in type.EnumFields(flags))
                            {
                                if (Name(mi) == field)
                                {
                                    find = true;
                                    fields[k] = mi;
                                    break;
                                }
                            }
                            if (!find)
                                fields[k] = type.BaseType.FindField(field, flags);
                        }
                    }
                }
            }
            return fields[k];
        }

        /// <summary>
        /// Cerca il campo di un oggetto
        /// </summary>
        public static MemberInfo FindField(this Object obj, String field, BindingFlags flags = defaultPrivateBindingFlags)
        {
            // Unlike the Type overload, dotted segments follow runtime values. Each prefix is read
            // from the current object, and the next segment is looked up on that value's runtime
            // type. A missing member or a null value along the way gives null.
            if (obj == null)
                return null;
            var type = obj.GetType();
            for (;;)
            {
                var dot = field.IndexOf(".");
                if (dot < 0)
                    break;
                string test = field.Substring(0, dot);
                var tf = FindField(type, test, flags);
                if (tf == null)
                    return null;
                obj = tf.GetValue(obj);
                if (obj == null)
                    return null;
                type = obj.GetType();
                field = field.Substring(dot + 1);
            }

            // The last segment is matched without the cache. The member returned belongs to the
            // innermost object's type, so the caller must read it from that object, not from the
            // original one.
            foreach (var mi in type.EnumFields(flags))
            {
                if (Name(mi) == field)
                    return mi;
            }
            return type.BaseType.FindField(field, flags);
        }

        /// <summary>
        /// Trova i campi a partire da un tipo sino alla classe base o fino ad un certo punto non escluso (se si vuole tutto il metodo chiamante leverà DeclaredOnly)
        /// </summary>
        /// <param name="flags">Di solito bastano quelli di default</param>
        public static IEnumerable<System.Reflection.FieldInfo> GetFields(this Type type, BindingFlags flags = defaultPrivateBindingFlags, bool recursive = false)
        {
            // With recursive set and no DeclaredOnly in flags, inherited non-private fields appear
            // again at each base level; adding DeclaredOnly yields each field once. A call such as
            // type.GetFields(flags) binds to Type's own method, so this extension is reached only
            // when recursive is passed or it is called statically.
            while (type != null && type != typeof(object))
            {
                var fields = type.GetFields(flags);
                foreach (var fi in fields)
                {
                    if (fi == null)
                        continue;
                    yield return fi;
                }
                if (!recursive)
                    yield break;
                type = type.BaseType;
            }
        }

        /// <summary>
        /// Trova i campi a partire da un tipo sino alla classe base o fino ad un certo punto non escluso (se si vuole tutto il metodo chiamante leverà DeclaredOnly)
        /// </summary>
        /// <param name="flags">Di solito bastano quelli di default più BindingFlags.XXXProperty</param>
        public static IEnumerable<MemberInfo> EnumFields(this Type type, BindingFlags flags = defaultPrivateBindingFlags, bool recursive = false)
        {
            // Yields fields and properties, stopping before object. Without DeclaredOnly,
            // recursive enumeration repeats inherited members at each level, as GetFields does.
            while (type != null && type != typeof(object))
            {
                var fields = type.GetMembers(flags).Where(w => w is FieldInfo || w is PropertyInfo).ToArray();
                foreach (var field in fields)
                {
                    yield return field;
                }
                type = !recursive ? null : type.BaseType;
            }
        }
        #endregion

        #region Clone

        /// <summary>
        /// Clona un elemento restituendo il clone esatto
        /// </summary>
        public static T Clone<T>(this T source, BindingFlags flags = defaultPrivateBindingFlags, bool recursive = true/*clonato tutto il tree*/, bool deepCopy = false/*deepcopy*/, bool onlyNamed = false) where T : class
        {
            // Creates an instance of the source's runtime type with Create, which throws when no
            // usable constructor exists, then copies into it with onlySameObject set. A null
            // source throws at GetType.
            var target = Create(source.GetType());
            CopyTo(source, target, flags, recursive, true, onlyNamed, deepCopy);
            return target as T;
        }

        /// <summary>
        /// Copia un elemento in un altro secondo una serie di criteri
        /// </summary>
        public static void CopyTo(this object source, object target, BindingFlags flags = defaultPrivateBindingFlags, bool recursive = true/*clonato tutto il tree*/, bool onlySameObject = true, bool onlyNamed = true, bool deepCopy = false/*deepcopy*/)
        {
            // Copies members matched by key between the FieldList entries of both types. It
            // returns without copying when either side is null, or when onlySameObject is set and
            // the runtime types differ.
            if (source == null || target == null || (onlySameObject && source.GetType() != target.GetType()))
                return;
            var combiner = FieldList.Get(source.GetType(), false, onlyNamed);
            var combiner2 = FieldList.Get(target.GetType(), false, onlyNamed);

            foreach (var mi in combiner.fields)
            {
                var miOther = combiner2.fields.GetOrDefault(mi.Key, null);
                if (miOther == null)
                    continue;
                // Members marked NotCopyAttribute keep the target's existing value.
                if (mi.Value.fi.HasAttribute<NotCopyAttribute>())
                    continue;
                var sourceMi = mi.Value;
                var v = sourceMi.fi.GetValue(source);
                MemberInfo fi = sourceMi.fi;
                var miOtherMi = miOther.fi;
                var fp = fi.FieldType();
                // The value is assigned as it is when it is null, of a value type or string, or
                // when deepCopy is off and the member has no DeepCopy or Serialize attribute and
                // its declared type lacks the interface resolved from the handle. For example, a
                // plain List member is shared between source and target.
                if (v == null || !fp.IsClass || fp == typeof(string) || (!deepCopy && !fi.HasAttribute<DeepCopyAttribute>() && !fi.HasAttribute<SerializeAttribute>() && !SirioUti.HasInterface(fp, Type.GetTypeFromHandle(BuilderType.DisableReference()))))
                {
                    // Value types and strings are always assigned. A shared reference is assigned
                    // only when recursive is set; otherwise the target keeps what it had.
                    if (!fp.IsClass || fp == typeof(string) || recursive)
                        miOtherMi.SetValue(target, v);
                }
                else
                {
                    if (!recursive)
                        continue;
                    // A deep copy first tries a public method on the declared type, found by a
                    // name from EmulatorFactory's table, and invokes it with no arguments. If that
                    // name is overloaded, GetMethod throws AmbiguousMatchException.
                    var cloneMethod = fp.GetMethod(BaseLibNet2020.EmulatorFactory.GetString(14925));
                    if (cloneMethod != null)
                    {
                        var v2 = cloneMethod.Invoke(v, null);
                        miOtherMi.SetValue(target, v2);
                    }
                    else
                    {
                        if (SirioUti.HasInterface(fp, Type.GetTypeFromHandle(ToolbarInvoker.DisableReference())))
                        {
                            // List path: a new list of the declared type is created, and each item
                            // is rebuilt from its own runtime type and copied recursively with
                            // default flags. Null items stay null, and items whose instance comes
                            // back null are left out.
                            var ilist = (IList)v;
                            var iclone = (IList)Create(fp);
                            foreach (var itemI in ilist)
                            {
                                if (itemI == null)
                                    iclone.Add(null);
                                else
                                {
                                    var itemO = itemI.GetType().Create();
                                    if (itemO != null)
                                    {
                                        itemI.CopyTo(itemO, recursive: true);
                                        iclone.Add(itemO);
                                    }
                                }
                            }
                            miOtherMi.SetValue(target, iclone);
                        }
                        else
                        if (SirioUti.HasInterface(fp, Type.GetTypeFromHandle(FileService.DisableReference())))
                        {
                            // Dictionary path: keys are reused and null keys are skipped. String
                            // and value-type values are stored as they are, since copying an
                            // object onto itself changes nothing; class values are recreated and
                            // copied recursively.
                            var isource = (IDictionary)v;
                            var itarget = (IDictionary)Create(fp);
                            foreach (var keyI in isource.Keys)
                            {
                                if (keyI == null)
                                    continue;
                                var valueI = isource[keyI];
                                if (valueI == null)
                                    itarget[keyI] = null;
                                else
                                {
                                    // Se è una stringa non c'è bisogno di criare un nuovo valore
                                    var valueType = valueI.GetType();
                                    var valueT = (valueI is String valueS) ? valueS : (valueType.IsClass) ? valueType.Create() : valueI;

                                    if (valueT != null)
                                    {
                                        valueI.CopyTo(valueT, recursive: true);
                                        itarget[keyI] = valueT;
                                    }
                                }
                            }
                            miOtherMi.SetValue(target, itarget);
                        }
                        else
                        {
                            // Any other object is recreated from its runtime type and copied with
                            // the caller's flags. A null instance leaves the target member null.
                            var child = v.GetType().Create();
                            if (child != null)
                            {
                                v.CopyTo(child, flags, recursive: true);
                                miOtherMi.SetValue(target, child);
                            }
                            else
                                miOtherMi.SetValue(target, null);
                        }
                    }
                }
            }
            // The hook runs once per CopyTo call, nested calls included, after all members have
            // been written.
            if (target is IAfterCopy iafterCopy)
                iafterCopy.OnAfterCopy();
        }

        /// <summary>
        /// Crea un'istanza di un tipo
        /// </summary>
        public static object Create(this Type type)
        {
            // Primitives get their default value. Otherwise the first constructor of any
            // visibility is used that either has no parameters or whose first parameter is
            // optional. In C#, optional parameters come last, so that means every parameter is
            // optional.
            if (type.IsPrimitive)
                return Activator.CreateInstance(type);
            var con0 = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).FirstOrDefault(w =>
            {
                var p = w.GetParameters();
                return p == null || p.Length == 0 || p[0].IsOptional;
            });
            if (con0 == null)
                throw new Exception(BaseLibNet2020.EmulatorFactory.GetString(14936));
            var param = con0.GetParameters();
            // A parameterless constructor goes through Activator with nonPublic true, so private
            // constructors work. Otherwise each parameter's declared default is passed.
            if (param == null || param.Length == 0)
                return Activator.CreateInstance(type, true);
            var args = new object[param.Length];
            for (int i = 0; i < param.Length; i++)
                args[i] = param[i].DefaultValue;
            return con0.Invoke(args);
        }

        /// <summary>
        /// Crea un'istanza di un tipo
        /// </summary>
        public static object Create(this Type type, params object[] args)
        {
            // Primitives ignore args. Other types need a public constructor matching args. A call
            // with no extra arguments binds to the non-params Create(Type) overload instead.
            if (type.IsPrimitive)
                return Activator.CreateInstance(type);
            return Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Crea un'istanza di un tipo
        /// </summary>
        public static T Create<T>() where T : class
        {
            // Only a public parameterless constructor counts. Without one this returns null
            // instead of throwing, unlike Create(Type).
            var ci = typeof(T).GetConstructor(emptyTypeArray);
            if (ci == null)
                return default(T);
            return (T)ci.Invoke(emptyObjectArray);
        }

        #endregion

        #region Object

        /// <summary>
        /// Trova il campo dell'oggetto dato il nome
        /// </summary>
        public static T FindPropertyByName<T>(Object o, String name, BindingFlags flags = defaultPrivateBindingFlags)
        {
            // Scans the runtime type's own level for members whose type is exactly T, with no
            // subclasses. The name is the CLR name, replaced by a SerializeAttribute name and then
            // by a VisibleAttribute name, so Visible wins. NameAttribute is ignored here, unlike
            // in Name().
            if (o == null)
                return default(T);
            foreach (var p in o.GetType().EnumFields(flags))
            {
                if (FieldType(p) != typeof(T))
                    continue;

                var n = p.Name;
                var a = p.Attribute<SerializeAttribute>();
                if (a != null)
                    if (!a.name.IsNull())
                        n = a.name;

                var a2 = p.Attribute<VisibleAttribute>();
                if (a2 != null)
                    if (!a2.name.IsNull())
                        n = a2.name;

                if (n == name)
                {
                    return (T)p.GetValue(o);
                }
            }
            return default(T);
        }

        /// <summary>
        /// Restituisce il nome denominato
        /// </summary>
        public static String Name(this MemberInfo fi, String prefix = null, Boolean acceptDefault = true, Boolean preferSerialize = false)
        {
            // Works out the member's visible name. Without preferSerialize the order is
            // NameAttribute, SerializeAttribute, VisibleAttribute; with it, Serialize comes first.
            // A Name or Serialize attribute whose name is null replaces the CLR name with null,
            // while Visible counts only when its name is set. With acceptDefault false, a member
            // without these attributes gives null.
            var s = acceptDefault ? fi.Name : null;
            var a = fi.Attribute<SerializeAttribute>();
            var n = fi.Attribute<NameAttribute>();
            var v = fi.Attribute<VisibleAttribute>();
            if (preferSerialize)
            {
                if (a != null)
                    s = a.name;
                else if (n != null)
                    s = n.name;
                else if (v != null)
                    if (!v.name.IsNull())
                        s = v.name;
            }
            else
            {
                if (n != null)
                    s = n.name;
                else if (a != null)
                    s = a.name;
                else if (v != null)
                    if (!v.name.IsNull())
                        s = v.name;
            }

            // The prefix is added only when a name was found. For example, a field Qty marked
            // [Name("Quantity")] with prefix "x." gives "x.Quantity".
            if (!prefix.IsNull())
                if (!s.IsNull())
                    s = prefix + s;

            return s;
        }

        #endregion

        #region null

        /// <summary>
        /// null, DBNull, Guid.Empty and the Defs or DateTimeUti or TimeSpanUti sentinels count as
        /// null.
        /// </summary>
        public static bool IsNull(this Object obj)
        {
            if (obj == null || obj == System.DBNull.Value)
                return true;
            var type = obj.GetType();
            if (obj is Int32 intValue)
                return Defs.IsNull(intValue);
            if (obj is Double doubleValue)
                return Defs.IsNull(doubleValue);
            if (obj is Decimal decimalValue)
                return Defs.IsNull(decimalValue);
            if (obj is Single singleValue)
                return Defs.IsNull(singleValue);
            if (obj is DateTime dateTimeValue)
                return DateTimeUti.IsNull(dateTimeValue);
            if (obj is TimeSpan timeSpanValue)
                return TimeSpanUti.IsNull(timeSpanValue);
            if (obj is System.Guid guidValue)
                return guidValue == Guid.Empty;

            // Other types are asked through a public method found by a name from EmulatorFactory's
            // table and invoked with no arguments; its result must be a bool. Types without that
            // method are never null here.
            var isNullMethod = type.GetMethod(BaseLibNet2020.EmulatorFactory.GetString(14993));
            if (isNullMethod != null)
                return (bool)isNullMethod.Invoke(obj, null);

            return false;
        }

        /// <summary>
        /// Restituisce il nome di un'enumerativo
        /// </summary>
        public static String ToName(this Enum enumeration, Boolean useDefault = true)
        {
            // Same as EnumToName with textBeforeSerialize off.
            return EnumToName(enumeration, useDefault);
        }

        /// <summary>
        /// Restituisce il nome di un'enumerativo
        /// </summary>
        public static String EnumToName(Object enumeration, Boolean useDefault = true, Boolean textBeforeSerialize = false)
        {
            if (enumeration == null)
                return null;

            var type = enumeration.GetType();
            if (type == null || !type.IsEnum)
                return null;

            // Looks up the member by the value's ToString. A flags combination such as "A, B"
            // names no single member, so it skips the attributes and goes straight to the default
            // handling.
            var memberInfos = enumeration.GetType().GetMember(enumeration.ToString());
            if (memberInfos != null && memberInfos.Length != 0)
            {
                var n = memberInfos[0].Attribute<NameAttribute>();
                if (n != null)
                    if (!n.name.IsNull())
                        return n.name;

                // The order is NameAttribute, then SerializeAttribute, then TextAttribute;
                // textBeforeSerialize swaps the last two. With useDefault false, a member without
                // these attributes gives null.
                if (!textBeforeSerialize)
                {
                    var serializeAttribute = memberInfos[0].Attribute<SerializeAttribute>();
                    if (serializeAttribute != null)
                        if (!serializeAttribute.name.IsNull())
                            return serializeAttribute.name;
                }

                var a = memberInfos[0].Attribute<TextAttribute>();
                if (a != null)
                    if (!a.text.IsNull())
                        return a.text;

                if (textBeforeSerialize)
                {
                    var serializeAttribute = memberInfos[0].Attribute<SerializeAttribute>();
                    if (serializeAttribute != null)
                        if (!serializeAttribute.name.IsNull())
                            return serializeAttribute.name;
                }
            }

            if (!useDefault)
                return null;

            return enumeration.ToString();
        }

        /// <summary>
        /// Restituisce l'attributo dell'enumerativo
        /// </summary>
        public static T Attribute<T>(this Enum enumeration) where T : Attribute
        {
            // The same member lookup. A flags combination or an undefined value gives default(T).
            var memberInfos = enumeration.GetType().GetMember(enumeration.ToString());
            if (memberInfos == null || memberInfos.Length == 0)
                return default(T);
            return memberInfos[0].Attribute<T>();
        }

        /// <summary>
        /// Restituisce il testo associato ad un valore di un'enumerativo
        /// </summary>
        public static String EnumToText(Object enumeration)
        {

            // The order is TextAttribute, then DescriptionAttribute, then NameAttribute, then
            // SerializeAttribute, then ToString, so any enum value gives a non-null string.
            if (enumeration == null)
                return null;

            var type = enumeration.GetType();
            if (type == null || !type.IsEnum)
                return null;

            var memberInfos = enumeration.GetType().GetMember(enumeration.ToString());

            if (memberInfos != null && memberInfos.Length != 0)
            {
                var a = memberInfos[0].Attribute<TextAttribute>();
                if (a != null)
                    if (!a.text.IsNull())
                        return a.text;
                var desc = memberInfos[0].Attribute<System.ComponentModel.DescriptionAttribute>();
                if (desc != null)
                    if (!desc.Description.IsNull())
                        return desc.Description;



                var n = memberInfos[0].Attribute<NameAttribute>();
                if (n != null)
                    if (!n.name.IsNull())
                        return n.name;

                var serializeAttribute = memberInfos[0].Attribute<SerializeAttribute>();
                if (serializeAttribute != null)
                    if (!serializeAttribute.name.IsNull())
                        return serializeAttribute.name;
            }

            return enumeration.ToString();
        }

        /// <summary>
        /// Restituisce un valore di un'enumerativo a partire dagli attributi presenti sul valore provenienti dai parametri (viewer)
        /// </summary>
        public static T FindEnumByParam<T>(String paramName, object oParam, T defaultValue) where T : struct, IConvertible
        {
            // Returns the first enum value whose parameter named paramName, read through
            // SirioUti.Param, compares equal to oParam. The parameter's value does the comparing,
            // so its type must be comparable with oParam's.
            var type = typeof(T);
            if (!type.IsEnum || paramName.IsNull() || oParam == null || !(oParam is IComparable))
                return defaultValue;

            foreach (Enum e in System.Enum.GetValues(type))
            {
                var pv = SirioUti.Param(e, paramName) as IComparable;
                if (pv != null)
                    if (pv.CompareTo(oParam) == 0)
                        return (T)(object)e;
            }
            return defaultValue;
        }

        /// <summary>
        /// Elenca i valori di un'enumerativo
        /// </summary>
        public static IEnumerable<T> EnumBrowse<T>() where T : struct, IConvertible
        {
            // Non-enum types yield nothing. Enum.GetValues lists values sorted by their underlying
            // value, not in declaration order.
            var type = typeof(T);
            if (!type.IsEnum)
                yield break;
            foreach (Enum value in System.Enum.GetValues(type))
                yield return (T)(object)value;
        }

        /// <summary>
        /// Elenca i valori di un'enumerativo
        /// </summary>
        public static IEnumerable<Enum> EnumBrowse(this Type type)
        {
            if (!type.IsEnum)
                yield break;
            foreach (Enum value in System.Enum.GetValues(type))
                yield return value;
        }

        /// <summary>
        /// Restituisce il numero del valore corrente dell'enumerativo dalla partenza
        /// </summary>
        public static Int32 EnumIndex(this Enum enumeration)
        {

            // Gives the position in Enum.GetValues order, which is sorted by value. For enum { B =
            // 2, A = 1 }, A has index 0. Aliases sharing a value return the first position, and a
            // value that is not defined gives -1.
            if (enumeration == null)
                return -1;

            var type = enumeration.GetType();
            if (type == null || !type.IsEnum)
                return -1;

            Int32 index = 0;
            foreach (var value in System.Enum.GetValues(type))
            {
                if (value.Equals(enumeration))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Restituisce i valori di un'enumerativo
        /// </summary>
        public static IEnumerable<T> EnumValues<T>() where T : Enum
        {
            // Yields the values EnumValues(Type) keeps, cast to T.
            var type = typeof(T);
            foreach (var value in ReflectUti.EnumValues(type))
                yield return (T)(object)value;
        }

        /// <summary>
        /// Restituisce i valori di un'enumerativo
        /// </summary>
        public static IEnumerable<Enum> EnumValues(Type type)
        {
            // Yields only members with a named attribute: a NameAttribute with a non-null name,
            // or, when there is no NameAttribute, a SerializeAttribute with a non-null name.
            // Members with neither are left out.
            if (type != null)
                if (type.IsEnum)
                    foreach (var value in System.Enum.GetValues(type))
                    {
                        var memberInfos = value.GetType().GetMember(value.ToString());
                        if (memberInfos == null || memberInfos.Length == 0)
                            continue;
                        if (ReflectUti.HasAttribute<NameAttribute>(memberInfos[0]))
                        {
                            var n = ReflectUti.Attribute<NameAttribute>(memberInfos[0]);
                            if (n == null || n.name == null)
                                continue;
                            yield return (Enum)value;
                        }
                        else
                        {
                            var n = ReflectUti.Attribute<SerializeAttribute>(memberInfos[0]);
                            if (n == null)
                                continue;
                            if (n.name == null)
                                continue;
                            yield return (Enum)value;
                        }
                    }
        }

        /// <summary>
        /// Restituisce un valore di un'enumerativo a partire dal testo con cui è associato
        /// </summary>
        public static Object EnumFromName(Type type, String text, Boolean forceValue = false, bool ignoreCase = false /* inesistente ->global*/)
        {
            // Matches text against ToName(false), which returns attribute-given names only. A
            // member without Name, Serialize or Text attributes is never matched by its CLR name.
            // With ignoreCase, both sides are lowered with the current culture; for example, a
            // member [Name("ex")] is found from "EX".
            if (type == null || !type.IsEnum || text.IsNull())
                return null;
            if (ignoreCase)
                text = text.ToLower();
            var methodTypeKey = new StubOptions { type = type, member = text, ignoreCase = ignoreCase };
            Object methodTypeValue;
            lock (methodTypeBackup)
            {
                // A cached null reads the same as no entry, so misses without forceValue are
                // searched again on every call.
                methodTypeValue = methodTypeBackup.GetOrDefault(methodTypeKey, null);
            }
            if (methodTypeValue != null)
                return methodTypeValue;

            Object def = null;
            foreach (Enum value in System.Enum.GetValues(type))
            {
                // def keeps the first value from GetValues, the lowest one, and is returned on a
                // miss only when forceValue is set.
                if (def == null)
                    def = value;
                var test = value.ToName(false);
                if (test == null)
                    continue;
                if (ignoreCase)
                    test = test.ToLower();
                if ((test.IsNull()))
                    continue;
                if (test == text)
                {
                    lock (methodTypeBackup)
                    {
                        methodTypeBackup[methodTypeKey] = value;
                    }
                    return value;
                }
            }
            var value2 = forceValue ? def : null;
            lock (methodTypeBackup)
            {
                methodTypeBackup[methodTypeKey] = value2;
            }
            return value2;
        }

        /// <summary>
        /// Restituisce un valore di un'enumerativo a partire dal testo con cui è associato
        /// </summary>
        public static T EnumFromName<T>(String text, T defaultValue, bool ignoreCase = false)
        {
            // Non-enum T, or no match, gives defaultValue. forceValue stays off, so a miss never
            // yields the first member.
            var type = typeof(T);
            if (!type.IsEnum)
                return defaultValue;
            var i = EnumFromName(type, text, ignoreCase: ignoreCase);
            if (i != null)
                return (T)i;
            return defaultValue;
        }

        /// <summary>
        /// Restituisce un valore di un'enumerativo a partire dal testo con cui è associato
        /// </summary>
        public static Object EnumFromText(Type type, String text, Boolean forceValue = false)
        {
            // TextAttribute text is tried first, with an exact, case-sensitive match. Then the CLR
            // member name through Enum.IsDefined, also case-sensitive. A null text throws from
            // IsDefined.
            if (type == null || !type.IsEnum)
                return null;
            foreach (var value in System.Enum.GetValues(type))
            {
                var memberInfos = value.GetType().GetMember(value.ToString());
                if (memberInfos == null || memberInfos.Length == 0)
                    continue;
                if (ReflectUti.HasAttribute<TextAttribute>(memberInfos[0]))
                {
                    var n = ReflectUti.Attribute<TextAttribute>(memberInfos[0]);
                    if (n != null)
                        if (n.text != null && n.text == text)
                            return value;
                }
            }
            if (System.Enum.IsDefined(type, text))
                return System.Enum.Parse(type, text);
            if (!forceValue)
                return null;
            // With forceValue, a miss gives the underlying value 0, whether or not 0 is a defined
            // member.
            return System.Enum.ToObject(type, 0);
        }

        /// <summary>
        /// Restituisce un valore di un'enumerativo a partire dal testo con cui è associato
        /// </summary>
        public static T EnumFromText<T>(String text, T defaultValue)
        {
            var type = typeof(T);
            if (!type.IsEnum)
                return defaultValue;
            var i = EnumFromText(type, text);
            if (i != null)
                return (T)i;
            return defaultValue;
        }

        /// <summary>
        /// Restituisce vero se un oggetto è uguale ad un'altro a confronto dei campi
        /// </summary>
        public static Boolean IsEqualsTo(this Object o1, Object o2, BindingFlags flags = defaultPrivateBindingFlags)
        {
            // Compares the fields of two objects. Both null gives true; only one null, or
            // different runtime types, gives false.
            if (o1 == null)
                if (o2 == null)
                    return true;
            if (o1 == null || o2 == null)
                return false;

            if (o1.GetType() != o2.GetType())
                return false;

            // The stop set starts with object and the type resolved from a handle, so the walk up
            // the base types ends when it reaches either.
            var types = new HashSet<System.Type>();
            var addSunType = types.Add(typeof(object));
            var addSolutionType = types.Add(System.Type.GetTypeFromHandle(SolutionAttribute.DisableReference()));

            var type1 = o1.GetType();
            while (!types.Contains(type1))
            {
                var add = types.Add(type1);
                // This is Type's own GetFields, so inherited non-private fields are compared again
                // at each level. Revisiting does not change the result.
                var fields = type1.GetFields(flags);
                foreach (var field in fields)
                {
                    var o1Value = field.GetValue(o1);
                    var o2Value = field.GetValue(o2);
                    // Class members marked DeepCopy or Serialize, other than strings, are compared
                    // recursively. Everything else uses object.Equals, so two separate but equal
                    // Lists without those attributes make the objects unequal.
                    if (field.FieldType.IsClass && field.FieldType != typeof(string) && (field.HasAttribute<DeepCopyAttribute>() || field.HasAttribute<SerializeAttribute>()))
                    {
                        if (!o1Value.IsEqualsTo(o2Value, flags))
                            return false;
                        continue;
                    }
                    else
                        if (Equals(o1Value, o2Value))
                        continue;
                    return false;
                }
                type1 = type1.BaseType;
            }
            return true;
        }

        /// <summary>
        /// Restituisce il testo associato ad un valore di un'enumerativo
        /// </summary>
        public static String ToText(this Enum enumeration)
        {
            return EnumToText(enumeration);
        }

        #endregion

        #region Aspect

        /// <summary>
        /// Restituisce una stringa che contiene i nomi dei campi ed il loro valore
        /// </summary>
        public static String ToTextView(this Object obj, Boolean saveAllNames = false, int levelStart = 0)//with tabs
        {
            // Builds an indented dump in a StringBuilder through the local AppendText. types holds
            // every object already printed and is compared with Equals, so an object seen twice,
            // or equal to one already seen, is printed only once.
            if (obj == null)
                return BaseLibNet2020.EmulatorFactory.GetString(10967);
            var sb = new StringBuilder();
            var types = new List<Object>();
            AppendText(null, obj, levelStart);
            types.Clear();
            // Removes the newline left after the last line.
            if (sb.Length > System.Environment.NewLine.Length)
                sb.Remove(sb.Length - System.Environment.NewLine.Length, System.Environment.NewLine.Length);
            return sb.ToString();

            void AppendText(string name, object value, int level)
            {
                if (types.Contains(value))
                    return;
                if (value == null)
                    return;
                types.Add(value);
                var obj_type = value.GetType();

                var serializeAttribute = obj_type.Attribute<SerializeAttribute>();

                // visualizza tutti oppure solo quelli assegnati o con il descrittore o con la serializzazione
                if (level > 0)
                {
                    // Below the root, an object with no name is printed only when saveAllNames is
                    // set, when its type has a SerializeAttribute, or when it has the interface
                    // resolved from the handle. With levelStart above 0, the root itself goes
                    // through this filter.
                    if (StringUti.IsNull(name) && !saveAllNames && serializeAttribute == null)
                        if (!SirioUti.HasInterface(obj_type, Type.GetTypeFromHandle(ImageSettings.DisableReference())))
                            return;
                }

                string tabs = new string('\t', level);
                if (level > 0)
                {
                    if (name != null)
                    {
                        sb.AppendLine(tabs + name + (serializeAttribute != null ? (BaseLibNet2020.EmulatorFactory.GetString(9180) + serializeAttribute.name + BaseLibNet2020.EmulatorFactory.GetString(9340)) : string.Empty));
                    }
                    else if (serializeAttribute != null)
                        sb.AppendLine(tabs + serializeAttribute.name);
                    // The header line uses the current tabs, and its members are then indented one
                    // level deeper.
                    level++;
                }
                tabs += BaseLibNet2020.EmulatorFactory.GetString(14586);
                // First pass: value-type and string members, plus class members that are null, one
                // line each. A member whose check throws is skipped.
                foreach (var field in obj_type.EnumFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy))
                {
                    var value_type = field.FieldType();
                    var value_val = field.GetValue(value);
                    Boolean value_null = value_val.IsNull();
                    try
                    {
                        if ((value_type.IsClass && value_type != typeof(string)) && !value_null)
                            continue;
                    }
                    catch
                    {
                        continue;
                    }

                    // Members whose Name() is null are left out. Null values print as a fixed
                    // string from EmulatorFactory's table, through a format string from the same
                    // table.
                    var s = Name(field);
                    if (s != null)
                    {
                        if (value_null)
                            value_val = BaseLibNet2020.EmulatorFactory.GetString(10967);
                        sb.AppendLine(string.Format(BaseLibNet2020.EmulatorFactory.GetString(15796), tabs, s, value_val));
                    }
                }
                // Second pass: each non-null class member other than string gets its name on a
                // line and is then printed recursively.
                foreach (var field in obj_type.EnumFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy))
                {
                    var value_type = field.FieldType();
                    var value_val = field.GetValue(value);
                    Boolean value_null = value_val.IsNull();
                    if (!((!value_type.IsClass || value_type == typeof(string)) | value_null))
                    {
                        // Recurse from here
                        var s = Name(field);
                        if (s != null)
                        {
                            // A list member is wrapped in an opening line and a closing line. Each
                            // item gets a label formatted from its index, so items carry a name
                            // and pass the level filter.
                            if (value_val is IList ivalue)
                            {
                                sb.AppendLine(tabs + s + BaseLibNet2020.EmulatorFactory.GetString(1863));
                                var ind = 0;
                                foreach (var item in ivalue)
                                    AppendText(string.Format(BaseLibNet2020.EmulatorFactory.GetString(15817), ind++), item, level + 1);
                                sb.AppendLine(tabs + BaseLibNet2020.EmulatorFactory.GetString(1869));
                            }
                            else
                            {
                                sb.AppendLine(tabs + s);
                                AppendText(null, value_val, level + 1);
                            }
                        }
                    }
                }

                types.Add(value);
            }
        }

        /// <summary>
        /// Restituisce una stringa che contiene i nomi dei campi ed il loro valore in formato html
        /// </summary>
        public static String ToHtmlView(this Object obj, Boolean saveAllNames = false)
        {
            // The same two-pass walk as ToTextView, written as HTML between fixed strings from
            // EmulatorFactory's table. Here the root also goes through the Serialize-or-interface
            // filter, so without saveAllNames an unmarked root yields only the wrapper strings.
            var sb = new StringBuilder();
            sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15006));
            sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15019));
            sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15489));
            var types = new List<Object>();
            AppendHtml(null, obj);
            types.Clear();
            sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15502));
            sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15517));
            return sb.ToString();

            void AppendHtml(string name, object value)
            {
                if (types.Contains(value))
                    return;
                if (value == null)
                    return;
                types.Add(value);
                var obj_type = value.GetType();

                var serializeAttribute = obj_type.Attribute<SerializeAttribute>();

                if (!saveAllNames && serializeAttribute == null)
                    if (!SirioUti.HasInterface(obj_type, Type.GetTypeFromHandle(ImageSettings.DisableReference())))
                        return;

                sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15838));
                if (name != null)
                {
                    sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15877) + name + (serializeAttribute != null ? (BaseLibNet2020.EmulatorFactory.GetString(9180) + serializeAttribute.name + BaseLibNet2020.EmulatorFactory.GetString(9340)) : string.Empty) + BaseLibNet2020.EmulatorFactory.GetString(15886));
                }

                foreach (var field in obj_type.EnumFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy))
                {
                    var value_type = field.FieldType();
                    try
                    {
                        // Unlike the text view, null values are skipped in the first pass, so they
                        // do not appear at all.
                        if ((value_type.IsClass && value_type != typeof(string)) || field.GetValue(value) == null)
                            continue;
                    }
                    catch
                    {
                        continue;
                    }

                    var s = Name(field);
                    if (s != null)
                    {
                        var value_val = field.GetValue(value);
                        if (value_val == null)
                            value_val = BaseLibNet2020.EmulatorFactory.GetString(10967);
                        sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15897) + s + BaseLibNet2020.EmulatorFactory.GetString(15942) + (value_val == null ? null : value_val.ToString()) + BaseLibNet2020.EmulatorFactory.GetString(15957));
                    }
                }
                // Each class member with a name gets its heading even when its value is null;
                // AppendHtml then returns at once for the null value.
                foreach (var field in obj_type.EnumFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy))
                {
                    var value_type = field.FieldType();
                    if (!value_type.IsClass || value_type == typeof(string))
                        continue;
                    // Recurse from here
                    var s = Name(field);
                    if (s != null)
                    {
                        sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15984) + s + BaseLibNet2020.EmulatorFactory.GetString(16023));
                        var value_val = field.GetValue(value);
                        if (value_val is IList)
                        {
                            sb.Append(BaseLibNet2020.EmulatorFactory.GetString(15838));
                            int ind = 0;
                            foreach (var item in (IList)value_val)
                            {
                                sb.Append(BaseLibNet2020.EmulatorFactory.GetString(16036) + ind++.ToString() + BaseLibNet2020.EmulatorFactory.GetString(16085));
                                AppendHtml(null, item);
                                sb.Append(BaseLibNet2020.EmulatorFactory.GetString(16023));
                            }
                            sb.Append(BaseLibNet2020.EmulatorFactory.GetString(16023));
                        }
                        else
                            AppendHtml(null, value_val);
                    }
                }
                sb.Append(BaseLibNet2020.EmulatorFactory.GetString(16023));

                types.Add(value);
            }
        }

        /// <summary>
        /// The index counts along the dictionary's enumeration order, which Dictionary does not
        /// promise. An index out of range gives default(TKey). Each call walks the keys from the
        /// start.
        /// </summary>
        public static TKey KeyAtIndex<TKey, TValue>(this Dictionary<TKey, TValue> dict, int index)
        {
            var i = 0;
            foreach (var key in dict.Keys)
            {
                if (index == i++)
                    return key;
            }
            return default;
        }

        /// <summary>
        /// Same as KeyAtIndex, over the values.
        /// </summary>
        public static TValue ValueAtIndex<TKey, TValue>(this Dictionary<TKey, TValue> dict, int index)
        {
            var i = 0;
            foreach (var val in dict.Values)
            {
                if (index == i++)
                    return val;
            }
            return default;
        }

        /// <summary>
        /// Returns the first position equal to value under EqualityComparer&lt;T&gt;.Default, or
        /// -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> enumerable, T value)
        {
            var index = 0;
            foreach (var i in enumerable)
            {
                if (EqualityComparer<T>.Default.Equals(i, value))
                    return index;
                index++;
            }
            return -1;
        }

        public static int IndexOf<T>(this IEnumerable<T> enumerable, Func<T, bool> func)
        {
            var index = 0;
            foreach (var i in enumerable)
            {
                if (func(i))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Uses ContainsKey and then the indexer, so the key is hashed twice.
        /// </summary>
        public static TValue ValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default)
        {
            if (!dict.ContainsKey(key))
                return defaultValue;
            return dict[key];
        }

        /// <summary>
        /// Each value is copied into a new TValue with CopyTo's defaults. Because onlySameObject is
        /// on, a value whose runtime type is a subclass of TValue is not copied, and the new entry
        /// stays a freshly built TValue. Keys are reused as they are.
        /// </summary>
        public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> source) where TValue : new()
        {
            var dict = new Dictionary<TKey, TValue>();

            foreach (var kvp in source)
            {
                var value = new TValue();
                kvp.Value.CopyTo(value);
                dict[kvp.Key] = value;
            }

            return dict;
        }

        /// <summary>
        /// Compares with reference equality, because TValue is constrained to class.
        /// </summary>
        public static int IndexOf<TKey, TValue>(this Dictionary<TKey, TValue> source, TValue o) where TValue : class
        {
            var index = 0;
            foreach (var kvp in source.Values)
            {
                if (kvp == o)
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Finds the key at that position in enumeration order, then removes it.
        /// </summary>
        public static void RemoveAt<TKey, TValue>(this Dictionary<TKey, TValue> source, int index) where TValue : class
        {
            var key = source.KeyAtIndex(index);
            source.Remove(key);
        }

        /// <summary>
        /// Value types and strings are added as they are. ICloneable&lt;T&gt; items use their own
        /// Clone. Other items are copied into a new instance of the declared T.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list)
        {
            var ret = new List<T>();
            foreach (var item in list)
            {
                var ri = item;
                if (!typeof(T).IsValueType && typeof(T) != typeof(string))
                {
                    if (item is ICloneable<T> iclone)
                        ri = iclone.Clone();
                    else
                    {
                        var icreate = (T)Create(typeof(T));
                        item.CopyTo(icreate);
                        ri = icreate;
                    }
                }
                ret.Add(ri);
            }
            return ret;
        }

        /// <summary>
        /// Looks the member up on the given type, not on o's runtime type, and throws with a
        /// message from EmulatorFactory's table when it is missing.
        /// </summary>
        public static object GetField(this Type type, Object o, String fieldName)
        {
            if (o == null)
                return null;
            var field = FindField(type, fieldName);
            if (field == null)
                throw new Exception(BaseLibNet2020.EmulatorFactory.GetString(15532));
            return field.GetValue(o);
        }

        /// <summary>
        /// Returns defaultValue for a null object or a missing member. The result is cast with
        /// exact unboxing.
        /// </summary>
        public static T GetField<T>(this Type type, Object o, String fieldName, T defaultValue = default)
        {
            if (o == null)
                return defaultValue;
            var field = FindField(type, fieldName);
            if (field == null)
                return defaultValue;
            return (T)field.GetValue(o);
        }


        /// <summary>
        /// Adds item unless it is null, and reports whether it was added.
        /// </summary>
        public static Boolean AddSecure<T>(this List<T> list, T item) where T : class
        {
            if (item == null)
                return false;
            list.Add(item);
            return true;
        }

        public static bool IsNative(this Type type)
        {
            // Only primitives, enums and string count, so decimal and DateTime do not.
            return type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        /// <summary>
        /// A missing key gives the value under the first key in enumeration order. An empty
        /// dictionary gives default.
        /// </summary>
        public static TValue GetOrFirst<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            if (dict.Count == 0)
                return default(TValue);
            if (!dict.ContainsKey(key))
                return dict[dict.Keys.First()];
            return dict[key];
        }

        public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default)
        {
            return dict.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// ConcurrentDictionary gets TryRemove, so the check and the removal happen as one step.
        /// Other dictionaries test ContainsKey before Remove.
        /// </summary>
        public static void RemoveOrSkip<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key)
        {
            // ConcurrentDictionary has a different implementation of IDictionary
            if (dict is System.Collections.Concurrent.ConcurrentDictionary<TKey, TValue> cdict)
            {
                _ = cdict.TryRemove(key, out _);
                return;
            }
            else if (!dict.ContainsKey(key)) return;
            _ = dict.Remove(key);
        }

        /// <summary>
        /// Removes only the first occurrence.
        /// </summary>
        public static void RemoveOrSkip<T>(this List<T> list, T o)
        {
            var i = list.IndexOf(o);
            if (i < 0) return;
            list.RemoveAt(i);
        }

        /// <summary>
        /// A bool[] is packed into bytes. The first byte holds the number of padding bits in the
        /// last byte, and bits run from the most significant bit down. For example, [true, false,
        /// true] gives bytes 05 A0 and the text "BaA=". An empty array gives a single zero byte.
        /// </summary>
        public static String Serialize(this object obj)
        {
            if (obj is bool[] values)
            {
                var bytes = new byte[1 + (values.Length + 7) / 8];
                var fill = (byte)(values.Length % 8);
                bytes[0] = (byte)(fill > 0 ? 8 - fill : 0);
                var index = 0;
                foreach (var i in values)
                {
                    if (i)
                    {
                        bytes[1 + index / 8] |= (byte)(1 << (7 - (index % 8)));
                    }
                    index++;
                }

                return Convert.ToBase64String(bytes);
            }
            else
                using (var ms = new System.IO.MemoryStream())
                {
                    (new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter()).Serialize(ms, obj);
                    return Convert.ToBase64String(ms.ToArray());
                }
        }

        /// <summary>
        /// Only reads BinaryFormatter output. Text from the bool[] packing must go through
        /// Deserialize&lt;bool[]&gt;.
        /// </summary>
        public static Object Deserialize(this String text)
        {
            using (var ms = new System.IO.MemoryStream(Convert.FromBase64String(text)))
                return new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new OwnTypesBinder() }.Deserialize(ms);
        }

        /// <summary>
        /// Lets Deserialize make only the program's own types (those of this assembly and of the
        /// assemblies that reference it) and plain values: primitives, enums, strings, decimals,
        /// dates, times, guids, and arrays, lists and nullables of these.
        /// </summary>
        private sealed class OwnTypesBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Type.GetType is called without throwing. A type that cannot be found, or that
            /// IsOwnOrPlain rejects, raises SerializationException carrying the type name.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsOwnOrPlain(type))
                    throw new System.Runtime.Serialization.SerializationException(typeName);
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, and generic types need every type argument
            /// to pass. For example, Dictionary&lt;string, int&gt; has passing arguments but is
            /// rejected, because its definition is neither List&lt;&gt; nor Nullable&lt;&gt; and
            /// comes from an assembly that does not reference this one.
            /// </summary>
            private static bool IsOwnOrPlain(Type type)
            {
                if (type.IsArray)
                    return IsOwnOrPlain(type.GetElementType());
                if (type.IsGenericType && !type.GetGenericArguments().All(IsOwnOrPlain))
                    return false;
                var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
                var own = typeof(ReflectUti).Assembly;
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                    || definition == typeof(List<>) || definition == typeof(Nullable<>)
                    || definition.Assembly == own || definition.Assembly.GetReferencedAssemblies().Any(a => a.Name == own.GetName().Name);
            }
        }

        public static T Deserialize<T>(this String text) where T : class
        {

            // Reverses the bool[] packing. The length is (byte count - 1) × 8 minus the padding,
            // so bytes 05 A0 give 8 - 5 = 3 values: true, false, true.
            if (typeof(T) == typeof(bool[]))
            {
                var bytes = Convert.FromBase64String(text);
                var values = new bool[(bytes.Length - 1) * 8 - bytes[0]];
                for (int i = 0; i < bytes.Length - 1; i++)
                    for (int j = 0; j < 8 && i * 8 + j < values.Length; j++)
                        values[i * 8 + j] = ((bytes[i + 1] & (1 << (7 - j))) != 0);
                return values as T;
            }
            // Anything else goes through the restricted BinaryFormatter path, and a result of
            // another type becomes null through "as".
            return text.Deserialize() as T;
        }

        #endregion

        #region Helper

        #region HashSet

        /// <summary>
        /// Duplicates in the list collapse to one entry.
        /// </summary>
        public static HashSet<T> ToHashSet<T>(this List<T> list)
        {
            var ret = new HashSet<T>();
            foreach (var item in list)
                ret.Add(item);
            return ret;
        }
        #endregion

        #region Dictionary

        /// <summary>
        /// Keys the list by the int member named keyName, "Id" by default.
        /// </summary>
        public static Dictionary<int, TValue> ToDictionary<TValue>(this List<TValue> list, String keyName = "Id")
        {
            return list.ToDictionary<int, TValue>(keyName);
        }

        public static DictionaryList<int, TValue> ToDictionaryList<TValue>(this List<TValue> list, String keyName = "Id")
        {
            return list.ToDictionaryList<int, TValue>(keyName);
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<TValue> list, String keyName)
        {
            if (list == null)
                return null;
            // The key member is found on the declared TValue through attribute-aware names. It
            // throws with a message from EmulatorFactory's table when the member is missing or its
            // type is not exactly TKey.
            var fsearch = FindField(typeof(TValue), keyName);
            if (fsearch == null)
                throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(15563));
            if (FieldType(fsearch) != typeof(TKey))
                throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(15622));

            var ret = new Dictionary<TKey, TValue>();
            // A later item with the same key overwrites the earlier one. A null item is stored
            // under default(TKey).
            foreach (var item in list)
                ret[fsearch.GetValue<TKey>(item)] = item;
            return ret;
        }

        public static DictionaryList<TKey, TValue> ToDictionaryList<TKey, TValue>(this IEnumerable<TValue> list, String keyName)
        {
            if (list == null)
                return null;
            // Same checks and overwrite rule as ToDictionary, filling a DictionaryList.
            var fsearch = FindField(typeof(TValue), keyName);
            if (fsearch == null)
                throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(15563));
            if (FieldType(fsearch) != typeof(TKey))
                throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(15622));

            var ret = new DictionaryList<TKey, TValue>();
            foreach (var item in list)
                ret[fsearch.GetValue<TKey>(item)] = item;
            return ret;
        }
        #endregion

        #region Type

        /// <summary>
        /// Restituisce l'enumerazione di tutte le classi contenute in un assemblado
        /// </summary>
        public static IEnumerable<Type> GetTypesSecure(this Assembly asm, Boolean exportedOnly = false)
        {
            // Null and dynamic assemblies yield nothing.
            if (asm == null)
                yield break;
            if (asm.IsDynamic)
                yield break;

            var list = new List<Type>();

            // C# does not allow yield return inside a try that has a catch, so the types are
            // collected into a list first and yielded afterwards.
            try
            {
                var types = exportedOnly ? asm.GetExportedTypes() : asm.GetTypes();

                foreach (var type in types)
                    list.Add(type);
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Maybe it is possible to retrieve anyway the successful types
                try
                {
                    // When some types fail to load, ReflectionTypeLoadException still carries the
                    // ones that loaded, with null entries for the failures.
                    foreach (var type in ex.Types.Where(w => w != null))
                        list.Add(type);
                }
                catch
                {
                    // Ignore
                }
            }
            catch
            {
                // Ignore
            }

            foreach (var i in list)
            {
                yield return i;
            }
        }

        /// <summary>
        /// Restituisce le informazioni di versione del file dell'assembly
        /// </summary>
        public static FileVersionInfo VersionInfo(this Assembly assembly)
        {
            // Reads version details from the file at the assembly's Location.
            return FileVersionInfo.GetVersionInfo(assembly.Location);
        }
        #endregion

        /// <summary>
        /// Unlike ConvertTo, this uses SqlUti with 0 as the numeric fallback, and returns null for
        /// any target it does not handle, bool included. Enums come from numbers through ToObject,
        /// or from text through EnumFromName, which matches attribute names only. Enum values
        /// become strings through ToName.
        /// </summary>
        public static Object ChangeType(Object value, Type type)
        {
            if (value == null)
                return null;
            if (type.IsEnum && (value.GetType().IsPrimitive || value is decimal))
                return Enum.ToObject(type, Convert.ToInt64(value));
            if (type.IsEnum)
                return EnumFromName(type, value.ToString()) ?? null;
            if (type == typeof(int))
                return SqlUti.GetValueAsInt(value, 0);
            if (type == typeof(long))
                return SqlUti.GetValueAsLong(value, 0L);
            if (type == typeof(double))
                return SqlUti.GetValueAsReal(value, 0d);
            if (type == typeof(decimal))
                return SqlUti.GetValueAsDecimal(value);
            if (type == typeof(float))
                return (Single)SqlUti.GetValueAsReal(value, 0d);
            if (type == typeof(string))
            {
                if (value.GetType().IsEnum)
                    return ((Enum)value).ToName();
                return SqlUti.GetValueAsString(value);
            }
            return null;
        }

        /// <summary>
        /// Restituisce il tipo parametrico specifico su un tipo che implementa l'interfaccia parametrica
        /// </summary>
        public static Type GetImplementedType(this IList list)
        {
            // Looks for the first generic interface whose definition equals the type resolved from
            // the handle, and returns its first type argument, or null.
            if (list == null)
                return null;
            foreach (var i in list.GetType().GetInterfaces())
                if (i.IsGenericType)
                    if (i.GetGenericTypeDefinition() == System.Type.GetTypeFromHandle(FileToken.DisableReference()))
                    {
                        return i.GetGenericArguments()[0];
                    }
            return null;
        }

        /// <summary>
        /// Restituisce l'elemento che possiede la chiave od il default
        /// </summary>
        [Obsolete("Usa GetOrDefault")]
        public static V Find<K, V>(this IDictionary<K, V> d, K key)
        {
            return d.GetOrDefault(key);
        }

        #endregion

        #region missing MethodInfo

        /// <summary>
        /// Default flags become public and non-public instance methods, so static methods are
        /// excluded. Without types, an overloaded name throws AmbiguousMatchException.
        /// </summary>
        public static MethodInfo GetMethod(this Type type, String name, BindingFlags flags = BindingFlags.Default, Type[] types = null)
        {
            if (flags == BindingFlags.Default)
                flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod;
            if (types == null)
                return type.GetMethod(name, flags);
            return type.GetMethod(name, flags, null, types, null);
        }

        public static Boolean HasMethod(this Type type, String name, BindingFlags flags = BindingFlags.Default, Type[] types = null)
        {
            return type.GetMethod(name, flags, types) != null;
        }

        /// <summary>
        /// A method whose NameAttribute name equals name wins over one with that CLR name. When no
        /// attributed method fits, the lookup falls back to the CLR name.
        /// </summary>
        public static MethodInfo GetMethod(this Object obj, String name, BindingFlags flags = BindingFlags.Default, Type[] types = null)
        {
            if (obj == null)
                return null;
            if (flags == BindingFlags.Default)
                flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod;

            foreach (var member in obj.GetType().GetMethods(flags))
            {
                var a = member.GetCustomAttribute<NameAttribute>();
                if (a == null)
                    continue;
                if (a.name != name)
                    continue;

                // The method needs at least as many parameters as types. Any extra parameters must
                // be optional, and each given type must be assignable to its parameter, so an int
                // argument does not match a long parameter.
                if (types != null)
                {
                    var p = member.GetParameters();
                    if (p == null || p.Length < types.Length)
                        continue;
                    Boolean ok = true;
                    for (int i = 0; i < p.Length && ok; i++)
                    {
                        var param = p[i];
                        var type = types.Length > i ? types[i] : null;
                        if (type == null)
                        {
                            if (param.IsOptional)
                                continue;
                            ok = false;
                            break;
                        }
                        if (!type.IsOrSubclassOf(param.ParameterType))
                            ok = false;
                    }
                    if (!ok)
                        continue;
                }

                return member;
            }
            if (types != null)
                return obj.GetType().GetMethod(name, flags, types);
            return obj.GetType().GetMethod(name, flags);
        }

        /// <summary>
        /// Same preference as GetMethod: an event whose NameAttribute matches comes first, then the
        /// CLR name.
        /// </summary>
        public static EventInfo GetEvent(this Object obj, String name, BindingFlags flags = BindingFlags.Default)
        {
            if (obj == null)
                return null;
            if (flags == BindingFlags.Default)
                flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod;

            foreach (var member in obj.GetType().GetEvents(flags))
            {
                var a = member.GetCustomAttribute<NameAttribute>();
                if (a == null)
                    continue;
                if (a.name != name)
                    continue;

                return member;
            }
            return obj.GetType().GetEvent(name, flags);
        }

        public static Boolean HasMethod(this Object obj, String name, BindingFlags flags = BindingFlags.Default, Type[] types = null)
        {
            return obj.GetMethod(name, flags, types) != null;
        }

        #endregion

        #region Invoke

        /// <summary>
        /// Argument types come from the runtime values, and a null argument counts as object, so it
        /// matches only a parameter declared as object. A missing method throws, and the result is
        /// cast to T.
        /// </summary>
        public static T Invoke<T>(this object obj, string name, params object[] parameters)
        {
            if (obj == null)
                return default(T);

            var types = new Type[parameters.Length];
            var index = 0;
            foreach (var parameter in parameters)
                types[index++] = parameter == null ? typeof(object) : parameter.GetType();

            MethodInfo metInfo = obj.GetMethod(name, types: types);
            if (metInfo == null)
                throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(15691) + name + BaseLibNet2020.EmulatorFactory.GetString(10140));

            return (T)metInfo.Invoke(obj, parameters);
        }

        /// <summary>
        /// Same lookup as Invoke&lt;T&gt;, discarding the result.
        /// </summary>
        public static void Invoke(this object obj, string name, params object[] parameters)
        {
            if (obj == null)
                return;

            var types = new Type[parameters.Length];
            var index = 0;
            foreach (var parameter in parameters)
                types[index++] = parameter == null ? typeof(object) : parameter.GetType();

            MethodInfo metInfo = obj.GetMethod(name, types: types);
            if (metInfo == null)
                throw new System.Exception(BaseLibNet2020.EmulatorFactory.GetString(15708) + name + BaseLibNet2020.EmulatorFactory.GetString(15723));

            metInfo.Invoke(obj, parameters);
        }


        /// <summary>
        /// Returns default only when no method matches. Exceptions thrown inside the method still
        /// surface as TargetInvocationException.
        /// </summary>
        public static T InvokeIfExist<T>(this object obj, string name, params object[] parameters)
        {
            if (obj == null)
                return default(T);

            var types = new Type[parameters.Length];
            var index = 0;
            foreach (var parameter in parameters)
                types[index++] = parameter == null ? typeof(object) : parameter.GetType();

            MethodInfo metInfo = obj.GetMethod(name, types: types);
            if (metInfo == null)
                return default(T);

            return (T)metInfo.Invoke(obj, parameters);
        }

        #endregion

        #region Linq obsolete

        /// <summary>
        /// Returns the first item the predicate accepts, or def. A null source throws.
        /// </summary>
        public static T Find<T>(this IEnumerable<T> source, Func<T, Boolean> predicate, T def = default(T))
        {
            foreach (var i in source)
            {
                if (predicate(i))
                    return i;
            }
            return def;
        }

        public static Boolean Contains<T>(this IEnumerable<T> source, Func<T, Boolean> predicate)
        {
            foreach (var i in source)
            {
                if (predicate(i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Enumerates to the end only for side effects, such as forcing a lazy iterator to run.
        /// Consume does the same.
        /// </summary>
        public static void Flush<T>(this IEnumerable<T> e)
        {
            foreach (var i in e)
            {
            }
        }

        public static void Consume<T>(this IEnumerable<T> e)
        {
            foreach (var i in e)
            {
            }
        }
        #endregion

        #region Dim List
        /// <summary>
        /// Truncates or pads the list to size. For example, [1, 2, 3] with size 5 and defValue 9
        /// gives [1, 2, 3, 9, 9]. Padding repeats the same defValue, so a reference value is shared
        /// by every new slot.
        /// </summary>
        public static void Dim<T>(this List<T> list, int size, T defValue = default(T))
        {
            if (list.Count > size)
            {
                list.RemoveRange(size, list.Count - size);
            }
            else if (list.Count < size)
            {
                list.AddRange(Enumerable.Repeat(defValue, size - list.Count));
            }
        }

        #endregion

        #region helper nullable

        /// <summary>
        /// Elabora il risultato di un metodo lineare, nel caso di errore restituisce il default
        /// </summary>
        public static T SecureResult<T>(this Func<T> method, T def = default)
        {
            // Any exception, including a NullReferenceException from a null delegate, returns def.
            try
            {
                return method();
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// Restituisce il valore in assenza del valore assegnato
        /// </summary>
        public static T IsNull<T>(this Nullable<T> v, T defValue) where T : struct
        {
            // Returns the value of the nullable, or defValue when it has none, rather than a bool.
            if (!v.HasValue)
                return defValue;
            return v.Value;
        }

        /// <summary>
        /// Converte un int in una stringa
        /// </summary>
        public static String ToStringNullable(this Int32 v)
        {
            // Defs sentinels print as a fixed string from EmulatorFactory's table; other values
            // use current-culture ToString.
            if (Defs.IsNull(v))
                return BaseLibNet2020.EmulatorFactory.GetString(10967);
            return v.ToString();
        }

        /// <summary>
        /// Converte un double in una stringa
        /// </summary>
        public static String ToStringNullable(this Double v)
        {
            if (Defs.IsNull(v))
                return BaseLibNet2020.EmulatorFactory.GetString(10967);
            return v.ToString();
        }

        /// <summary>
        /// Converte un decimal in una stringa
        /// </summary>
        public static String ToStringNullable(this Decimal v)
        {
            if (Defs.IsNull(v))
                return BaseLibNet2020.EmulatorFactory.GetString(10967);
            // Decimals are formatted through CultureUti in the US form, unlike the int and double
            // overloads.
            return CultureUti.ToStringUSA(v, false);
        }

        #endregion

        #region reflect

        /// <summary>
        /// Restituisce l'enumerazione delle classi derivate
        /// </summary>
        public static IEnumerable<Type> NestedTypes(this Type outerType, Type baseType = null)
        {
            // Nested types are not inherited, so each base type up to object is asked separately.
            // baseType filters with IsOrSubclassOf.
            foreach (var type in outerType.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                if ((baseType == null || type.IsOrSubclassOf(baseType)))
                    yield return type;
            if (outerType.BaseType != null && outerType.BaseType != typeof(object))
                foreach (var type in NestedTypes(outerType.BaseType, baseType))
                    yield return type;
        }

        /// <summary>
        /// Restituisce true se il tipo è un nullable
        /// </summary>
        public static bool IsNullable(this Type type)
        {
            return Nullable.GetUnderlyingType(type) != null;
        }

        /// <summary>
        /// Restituisce il valore di un nullable
        /// </summary>
        public static Object NullableValue(Object value)
        {
            if (value == null)
                return null;
            var type = value.GetType();
            if (!type.IsNullable())
                return value;

            var valueProperty = type.GetProperty(BaseLibNet2020.EmulatorFactory.GetString(11098));
            var hasValueProperty = type.GetProperty(BaseLibNet2020.EmulatorFactory.GetString(15744));
            var hasValue = (bool)hasValueProperty.GetValue(value);

            if (!hasValue)
                return null;

            return valueProperty.GetValue(value);
        }

        #endregion

        /// <summary>
        /// Se vero, RegisterAll carica anche le dll della cartella dell'applicazione
        /// </summary>
        public static bool loadFolderAssemblies;

        /// <summary>
        /// Copia dell'enumerazione, da percorrere mentre l'originale cambia
        /// </summary>
        public static T[] Secure<T>(IEnumerable<T> source)
        {
            // Returns an array copy to enumerate while the source changes; null gives an empty
            // array.
            return source == null ? new T[0] : source.ToArray();
        }

        /// <summary>
        /// Cerca un attributo sul tipo dell'oggetto (o sul membro, se l'oggetto è un membro)
        /// </summary>
        public static bool HasAttribute(this object o, Type attr)
        {
            // A MemberInfo is checked on its own attributes with the two-way match. Any other
            // object is checked on its runtime type through IsDefined.
            if (o is MemberInfo mi)
                return mi.Attribute(attr) != null;
            return o != null && HasAttribute(o.GetType(), attr);
        }

        public static bool HasAttribute(this Type type, Type attr)
        {
            // IsDefined with inherit true matches attr and its subclasses, on the type or its base
            // types.
            return type != null && type.IsDefined(attr, true);
        }

        /// <summary>
        /// Nome del membro: quello nativo, o quello dato dagli attributi
        /// </summary>
        public static String Name(this MemberInfo fi, Boolean nativeName)
        {
            // A bool second argument picks this overload: true gives the CLR name, false gives
            // Name()'s attribute-aware result.
            return nativeName ? fi.Name : Name(fi);
        }

        internal static bool IsArrayWrittenOrNullable(this Type type)
        {
            // Requires a generic value type whose FullName starts with a prefix from
            // EmulatorFactory's table.
            return type.IsValueType && type.IsGenericType && type.FullName.StartsWith(BaseLibNet2020.EmulatorFactory.GetString(15761));
        }

        internal static int GetCountOfElement(this Type type)
        {
            if (!IsArrayWrittenOrNullable(type))
                return 0; // it is not a tuple
            var param = type.GetGenericArguments();
            // An eighth type argument that qualifies as well holds the remaining elements, so the
            // count is 7 plus its own count. For example, an eighth argument with 3 arguments
            // gives 10.
            if ((param.Length == 8) && IsArrayWrittenOrNullable(param[7]))
                return 7 + GetCountOfElement(param[7]);
            return param.Length;
        }

        internal static Type[] GetItemTypeFromArrayWrittenOrNullable(this Type type)
        {
            if (!IsArrayWrittenOrNullable(type))
                return null; // it is not a tuple
            var param = type.GetGenericArguments();
            // Flattens the element types: the first seven arguments, followed by the expanded
            // eighth. An eighth argument with 2 arguments gives 9 types.
            if ((param.Length == 8) && param[7].FullName.StartsWith(BaseLibNet2020.EmulatorFactory.GetString(15761)))
            {
                var p1 = param[7].GetItemTypeFromArrayWrittenOrNullable();
                var result = new Type[7 + p1.Length];
                Array.Copy(param, result, 7);
                Array.Copy(p1, 0, result, 7, p1.Length);
                return result;
            }
            return param;
        }
    }
}
