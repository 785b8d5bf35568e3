/*
 * Provides culture helpers: it picks and caches cultures, sets the current thread's culture, and
 * formats numbers for the current, Italian, US or a given culture. Texts can hold one translation
 * per language as a flat JSON object keyed by two-letter language code, and helpers read, write
 * and HTML-encode such objects. Delocalize turns keys and "<%-key%>" placeholders into text. It
 * looks each key up in this order: the string properties registered through AddStrings(object),
 * the LocalizedStrings handlers, the DynStrings sources, and finally a public static property
 * found by reflection. The shared dictionaries are static, so registrations made once apply to
 * every later lookup on any thread.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace TeltaZo
{
    public static class CultureUti
    {
        /// <summary>
        /// Cache of cultures keyed by the first two characters of the requested code, filled lazily
        /// by GetFromTwoIso.
        /// </summary>
        private static Dictionary<string, CultureInfo> _cultures = new Dictionary<string, CultureInfo>();
        /// <summary>
        /// Handlers asked in the order they were added. The first non-null Translate result wins.
        /// </summary>
        private static List<LocalizedStrings> _handlers = new List<LocalizedStrings>();

        /// <summary>
        /// Keeps the owning instance together with the property, so the getter runs at lookup time
        /// and returns the property's current value rather than a snapshot.
        /// </summary>
        private class PropertyHolder
        {
            public object Instance;
            public PropertyInfo Property;
            public PropertyHolder(object instance, PropertyInfo property)
            {
                this.Instance = instance;
                this.Property = property;
            }
        }
        /// <summary>
        /// Keys are dotted member paths built by addStaticProperties, such as "Title" for a
        /// top-level property or "Menu.Title" for a property of the object held in member Menu.
        /// </summary>
        private static Dictionary<string, PropertyHolder> _staticProperties = new Dictionary<string, PropertyHolder>();

        /// <summary>
        /// Invoked afresh on every DelocalizeSingle call that gets past the registered properties
        /// and handlers, so the sources it returns can change between lookups.
        /// </summary>
        public static Func<IEnumerable<LocalizedStrings>> DynStrings;

        //Funzione molto pesante!
        public static void AddStrings(object o)
        {
            // Walks the whole public object graph of o and registers every string property it
            // finds. It must run before Delocalize can resolve those keys, and a later call
            // overwrites entries that have the same path.
            addStaticProperties(o, null);
        }

        public static System.Globalization.CultureInfo GetFromTwoIso(string ciCode)
        {
            // Only the first two characters are used, so "it-IT" and "it" share one cache entry.
            // For example, "it-IT" becomes "it" and yields the specific culture that
            // CreateSpecificCulture picks for that language.
            if (ciCode.Length < 2) throw new Exception("Error in culture code:"+ciCode);
            ciCode = ciCode.Substring(0, 2);
            if (!_cultures.ContainsKey(ciCode))
            {
                lock (_cultures)
                {
                    // The second check inside the lock stops two threads that both missed the
                    // cache from creating the entry twice.
                    if (!_cultures.ContainsKey(ciCode))
                    {
                        _cultures[ciCode] = System.Globalization.CultureInfo.CreateSpecificCulture(ciCode);
                    }
                }
            }
            return _cultures[ciCode];
        }

        public static void AddStrings(LocalizedStrings s)
        {
            _handlers.Add(s);
        }

        /// <summary>
        /// Start of a text holding one translation per language as JSON (JSonToCulture).
        /// </summary>
        public const string JSonPrefix = "{";

        /// <summary>
        /// "#" digits after the point show up to ten decimals and drop trailing zeros, so 2.50
        /// prints as "2.5". ThousandMask also adds the culture's group separator.
        /// </summary>
        const string DecimalMask = "{0:0.##########}";
        const string ThousandMask = "{0:#,0.##########}";

        /// <summary>
        /// Fields whose type is a class are recursed into with their name added to the prefix.
        /// String properties are registered under prefix plus name, and other class-typed
        /// properties are recursed into as well. A null object ends that branch.
        /// </summary>
        private static void addStaticProperties(object o, string prefix = null)
        {
            if (o == null) return;
            var fields = o.GetType().GetFields(BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.Public);
            foreach (var field in fields)
            {
                if (field.FieldType.IsClass) addStaticProperties(field.GetValue(o), prefix + field.Name + ".");
            }
            var props = o.GetType().GetProperties(BindingFlags.Instance | BindingFlags.FlattenHierarchy | BindingFlags.Public);
            foreach (var prop in props)
            {
                if (prop.PropertyType == typeof(string))
                {
                    _staticProperties[prefix + prop.Name] = new PropertyHolder(o, prop);
                }
                else if (prop.PropertyType.IsClass)
                {
                    addStaticProperties(prop.GetValue(o, null), prefix + prop.Name + ".");
                }
            }
        }

        public static void ForceNumericFormat(bool forceCurrencySymbol = false)
        {
            // The clone is a writable copy, so changing its separators leaves the shared culture
            // object untouched.
            var ci = Thread.CurrentThread.CurrentCulture.Clone() as CultureInfo;
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = @",";
            ci.NumberFormat.CurrencyDecimalSeparator = ".";
            ci.NumberFormat.CurrencyGroupSeparator = ",";
            if (forceCurrencySymbol) ci.NumberFormat.CurrencySymbol = "$";
            // Sets both cultures, so parsing, formatting and resource lookups on this thread all
            // see the forced separators. With them, 1234.5 formatted as "N1" gives "1,234.5".
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }

        #region CultureInfo

        public static System.Globalization.CultureInfo ciItalian { get { return _ciItalian; } }
        /// <summary>
        /// Passing false for useUserOverride ignores the user's regional settings, so these
        /// cultures format the same way on every machine.
        /// </summary>
        private static readonly System.Globalization.CultureInfo _ciItalian = new System.Globalization.CultureInfo("it-IT", false);
        public static System.Globalization.CultureInfo ciUSA { get { return _ciUSA; } }
        private static readonly System.Globalization.CultureInfo _ciUSA = new System.Globalization.CultureInfo("en-US", false);
        public static System.Globalization.CultureInfo ciGB { get { return _ciGB; } }
        private static readonly System.Globalization.CultureInfo _ciGB = new System.Globalization.CultureInfo("en-GB", false);
        public static System.Globalization.CultureInfo ciInvariant { get { return System.Globalization.CultureInfo.InvariantCulture; } }

        #region IT
        public static string ToString(this decimal v, int decimals, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            // Math.Round runs first, and by default it rounds midpoints to even: 2.125m with 2
            // decimals becomes 2.12, then prints as "2.12" using the current thread culture.
            return string.Format(mask, Math.Round(v, decimals));
        }

        public static string ToString(this double v, int decimals, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(mask, Math.Round(v, decimals));
        }

        public static string ToString(this float v, int decimals, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(mask, Math.Round(v, decimals));
        }

        public static string ToStringMax(this double v, int decimals)
        {
            // The format is built from the decimals count. For 3 it is "#,0.###", so 1234.5678
            // prints "1,234.568" in en-US, using the current culture's separators.
            return v.ToString("#,0." + new string('#', decimals));
        }

        public static string ToStringMaxUSA(this double v, int decimals)
        {
            return v.ToString("#,0." + new string('#', decimals), ciUSA);
        }

        #endregion IT

        #region USA
        public static string ToCurrencyUSA(this decimal v)
        {
            // The "c" format uses en-US currency rules, so 1234.5m gives "$1,234.50".
            return v.ToString("c", ciUSA);
        }

        public static string ToStringUSA(this double v, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            // For example, 1234567.891 with 2 decimals and useThousand gives "1,234,567.89".
            return string.Format(ciUSA, mask, Math.Round(v, @decimal));
        }

        public static string ToStringUSA(this double v, bool useThousand = false)
        {
            // Uses the general format with en-US separators, so 1234.5 gives "1234.5" with no
            // grouping.
            return v.ToString(ciUSA);
        }

        public static string ToStringUSA(this float v, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(ciUSA, mask, Math.Round(v, @decimal));
        }

        public static string ToStringUSA(this float v, bool useThousand = false)
        {
            return v.ToString(ciUSA);
        }

        public static string ToStringUSA(this decimal v, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(ciUSA, mask, Math.Round(v, @decimal));
        }

        public static string ToStringUSA(this decimal v, bool useThousand = false)
        {
            return v.ToString(ciUSA);
        }

        #endregion USA

        #region ITA
        public static string ToCurrencyIT(this decimal v)
        {
            return v.ToString("c", ciItalian);
        }

        public static string ToStringIT(this double v, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            // The same value as in the USA variant gives "1.234.567,89" here, because it-IT swaps
            // the decimal and group separators.
            return string.Format(ciItalian, mask, Math.Round(v, @decimal));
        }

        public static string ToStringIT(this double v, bool useThousand = false)
        {
            // With no decimals argument there is no Math.Round, and the mask shows up to fifteen
            // decimals, trimming trailing zeros.
            string mask = useThousand ? "{0:#,0.###############}" : "{0:0.###############}";
            var str = string.Format(ciItalian, mask, v);
            return str;
        }

        public static string ToStringIT(this float v, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(ciItalian, mask, Math.Round(v, @decimal));
        }

        public static string ToStringIT(this float v, bool useThousand = false)
        {
            string mask = useThousand ? "{0:#,0.###############}" : "{0:0.###############}";
            var str = string.Format(ciItalian, mask, v);
            return str;
        }

        public static string ToStringIT(this decimal v, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(ciItalian, mask, Math.Round(v, @decimal));
        }

        public static string ToStringIT(this decimal v, bool useThousand = false)
        {
            string mask = useThousand ? "{0:#,0.###############}" : "{0:0.###############}";
            var str = string.Format(ciItalian, mask, v);
            return str;
        }

        #endregion ITA

        public static string ToCurrency(this decimal v, CultureInfo ci)
        {
            return v.ToString("c", ci);
        }
        public static string ToString(this double v, CultureInfo ci, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            // Same rounding and masks as the fixed-culture variants, but the separators come from
            // the ci argument.
            return string.Format(ci, mask, Math.Round(v, @decimal));
        }

        public static string ToString(this double v, CultureInfo ci, bool useThousand = false)
        {
            string mask = useThousand ? "{0:#,0.###############}" : "{0:0.###############}";
            var str = string.Format(ci, mask, v);
            return str;
        }

        public static string ToString(this float v, CultureInfo ci, int @decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(ci, mask, Math.Round(v, @decimal));
        }

        public static string ToString(this float v, CultureInfo ci, bool useThousand = false)
        {
            string mask = useThousand ? "{0:#,0.###############}" : "{0:0.###############}";
            var str = string.Format(ci, mask, v);
            return str;
        }


        public static string ToString(this decimal v, CultureInfo ci, int Decimal, bool useThousand = false)
        {
            var mask = useThousand ? ThousandMask : DecimalMask;
            return string.Format(ci, mask, Math.Round(v, Decimal));
        }

        public static string ToString(this decimal v, CultureInfo ci, bool useThousand = false)
        {
            string mask = useThousand ? "{0:#,0.###############}" : "{0:0.###############}";
            var str = string.Format(ci, mask, v);
            return str;
        }

        //Per risolvere contesti in cui non si conosce la cultura, ma si vuole avere un formato leggibile da SQL
        public static string ToJS(this float value)
        {
            // Output always uses en-US separators through the general format, whatever the thread
            // culture, so 0.5 gives "0.5" even when the thread culture is Italian.
            return ToStringUSA(value, false);
        }
        public static string ToJS(this double value)
        {
            return ToStringUSA(value, false);
        }
        public static string ToJS(this decimal value)
        {
            return ToStringUSA(value, false);
        }
        #endregion CultureInfo

        #region Culture

        private static CultureInfo threadCulture
        {
            // Thread cultures are per thread, so everything below reflects only the calling
            // thread.
            get { return System.Threading.Thread.CurrentThread.CurrentCulture; }
        }

        public static CultureInfo current { get { return threadCulture; } }

        public static string name
        {
            // Lower-cased two-letter language code, such as "it" for it-IT.
            get { return current.TwoLetterISOLanguageName.ToLower(); }
        }

        public static string fullName
        {
            get { return current.Name; }
        }

        public static string TwoLetterISOLanguageName
        {
            get { return current.TwoLetterISOLanguageName.ToLower(); }
            set
            {
                // A full code such as "en-GB" never equals the two-letter name, so it always goes
                // on to SetCulture, where it is cut to "en".
                if (TwoLetterISOLanguageName == value) return;
                SetCulture(value);
            }
        }

        public static void SetCulture(string culture)
        {
            // Returns without changing anything when IsNull reports the code as null.
            if (culture.IsNull()) return;
            SetCulture(GetFromTwoIso(culture));
        }

        public static void SetCulture(CultureInfo ci)
        {
            // A null culture leaves the thread's cultures unchanged.
            if (ci == null) return;
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
        }

        #region Json Encoding for Localizations
        /// <summary>
        /// A differenza del Delocalize, converte solo se un JSon estraendo la culture corrente, in caso contrario ritorna il valore originale
        /// </summary>
        public static string JSonToCulture(this string field)
        {
            // Uses the calling thread's culture to choose the language.
            return JSonToCulture(current, field);

        }


        public static string JSonEncodeHtml(string field, bool replaceCR = false)
        {
            if (field.IsNull()) return field;
            // Only text starting with "{" is treated as a translation object. Each value is
            // HTML-encoded with the caller's replaceCR and the object is serialized again.
            if (field.StartsWith("{"))
            {
                try
                {
                    var dic = new Dictionary<string, string>();

                    foreach (var kvp in field.ReadFromString<Dictionary<string, string>>())
                    {
                        dic[kvp.Key] = kvp.Value.EncodeHtml(replaceCR);
                    }
                    return SerializeJSonWriter.WriteToString(dic, false, false);
                }
                catch
                { }
            }
            // Reached for non-JSON text and for text that failed to parse. Here the whole string
            // is encoded with replaceCR forced to true.
            return field.EncodeHtml(true);
        }

        /// <summary>
        /// A differenza del Delocalize, converte solo se un JSon estraendo la culture corrente, in caso contrario ritorna il valore originale
        /// </summary>
        public static string JSonToCulture(CultureInfo ci, string field)
        {
            if (field.IsNull()) return field;
            if (field.StartsWith("{"))
            {
                try
                {
                    var dic = field.ReadFromString<Dictionary<string, string>>();
                    if (dic != null)
                    {
                        // An empty object gives an empty string rather than the raw "{}".
                        if (dic.Count == 0) return string.Empty;
                    }
                    // Example: {"it":"Ciao","en":"Hello"} gives "Hello" for an English culture.
                    // For German, with no "de" key, it gives the value of the first key the
                    // dictionary enumerates, here "Ciao".
                    if (dic.ContainsKey(ci.TwoLetterISOLanguageName)) field = dic[ci.TwoLetterISOLanguageName];
                    else field = dic[dic.Keys.First()];
                }
                catch { }
            }
            // Any exception while parsing or picking a value is swallowed, so the caller gets the
            // original text back.
            return field;
        }

        public static string CultureToJSon(string field, string text)
        {
            return CultureToJSon(current, field, text);
        }

        public static string CultureToJSon(CultureInfo ci, string field, string text)
        {
            // Starts from the existing translations when field parses as a JSON object. Plain text
            // or JSON that fails to parse is dropped and a new object is started.
            var dic = default(Dictionary<string, string>);
            if (!field.IsNull())
            {
                if (field.StartsWith("{"))
                {
                    try
                    {
                        dic = field.ReadFromString<Dictionary<string, string>>();
                    }
                    catch { }
                }
            }
            if (dic == null) dic = new Dictionary<string, string>();

            // Adds or replaces only the current language's entry. Example: field {"it":"Ciao"}
            // with text "Hello" under English gives {"it":"Ciao","en":"Hello"}. A null text
            // returns the existing object, or "{}", unchanged.
            if (!text.IsNull()) dic[ci.TwoLetterISOLanguageName] = text;
            return SerializeJSonWriter.WriteToString(dic, false, false);
        }
        #endregion

        #endregion culture

        #region Localize

        public static string DelocalizeSingle(string text)
        {
            // Drops the first character and removes every "%" and "”". A placeholder "<%-X%>"
            // arrives here as "%-X" and becomes the key "-X", while a whole text "%Menu.Title"
            // becomes "Menu.Title".
            var t = text.Substring(1).Replace("%", "").Replace("”", "");
            if (_staticProperties.ContainsKey(t))
            {
                var vk = _staticProperties[t];
                return (string)vk.Property.GetValue(vk.Instance, null);
            }
            foreach (var x in _handlers)
            {
                var r = x.Translate(t);
                if (r != null) return r;
            }
            if (DynStrings != null)
            {
                foreach (var x in DynStrings())
                {
                    var r = x.Translate(t);
                    if (r != null) return r;
                }
            }

            //Nuovo meccanismo basato su StaticTextsMix, solo 2 elementi di tipo: Ns.Class.Property oppure Ns.Class.Property|value_default
            var i = text.LastIndexOf('.');
            // The reflection lookup works on the original text, not on t. For "%Ns.Cls.Prop" the
            // class name is "Ns.Cls" and the property name is "Prop".
            if (i < 0) return text;
            var cls = ReflectUti.FindType(text.Substring(1, i - 1));
            if (cls == null) return text;
            var name = text.Substring(i + 1);
            var p = cls.GetProperty(name, BindingFlags.Static | BindingFlags.Public);
            if (p == null) return text;
            var valueWeb = p.GetValue(null, null);
            // When the dot, the type, the public static property or its value is missing, the
            // input comes back unchanged.
            if (valueWeb == null) return text;
            return valueWeb.ToString();

        }

        [Obsolete("Usa Delocalize")]
        public static string DeLocalize(this string text, bool checkMaxLength = true)
        {
            // Same as Delocalize but with JSON handling turned off.
            return Delocalize(text, checkMaxLength, false);
        }

        public static string Delocalize(this string text, bool checkMaxLength = true, bool useJson = true, string prefixDefault = null)
        {
            if (StringUti.IsNull(text)) return text;

            if (prefixDefault != null)
            {
                // A leading "§" is replaced by prefixDefault, so with prefix "%App." the text
                // "§Title" becomes "%App.Title".
                if (text.StartsWith("§")) text = prefixDefault + text.Substring(1);
            }

            if (useJson)
            {
                if (text.StartsWith("{"))
                {
                    if (text.EndsWith("}"))
                    {
                        // The text is parsed as JSON only when it looks like one flat object: it
                        // starts with "{", ends with "}", contains no other "{", and has a ":"
                        // after the first character.
                        if (text.IndexOf('{', 1) < 0)
                        {
                            if (text.IndexOf(':', 1) > 0)
                            {
                                try
                                {
                                    return JSonToCulture(text);
                                }
                                catch { }
                            }
                        }
                    }
                }
                if (text.StartsWith("<%-"))
                {
                    if (text.EndsWith("}"))
                    {
                        // A whole text like "<%-{...}" drops the "<%-" before the JSON is parsed.
                        return JSonToCulture(text.Substring(3));
                    }
                }
            }
            // Text that IsLocalized rejects is returned as it is. checkMaxLength is passed
            // straight through to that check.
            if (!StringUti.IsLocalized(text, checkMaxLength))
                return text;

            // Text starting with "%" is resolved as a single key and is not scanned for
            // placeholders.
            if (text.StartsWith("%"))
                return DelocalizeSingle(text);

            var sb = new StringBuilder();
            var p = 0;
            int s;
            // Copies literal text and replaces each "<%-...%>" in turn. For "Hi <%-Name%>!", "Hi "
            // is copied, "%-Name" is resolved, then "!" is copied from position 12.
            while ((s = text.IndexOf("<%-", p)) >= 0)
            {
                // The search for "%>" starts at the "-" of the opener, so the opener's "%" cannot
                // count as a closing marker.
                var e = text.IndexOf("%>", s + 2);
                // A placeholder with no closing "%>" stops the scan: the rest from p is appended
                // and p is set to -1 so the tail is not appended again below.
                if (e < 0)
                {
                    sb.Append(text.Substring(p));
                    p = -1;
                    break;
                }
                if (s > p) sb.Append(text.Substring(p, s - p));
                sb.Append(DelocalizeSingle(text.Substring(s + 1, e - s - 1)));
                p = e + 2;
            }
            if (p >= 0)
                sb.Append(text.Substring(p));

            return sb.ToString();
        }

        public static string DelocalizeLong(this string text)
        {
            // Turns off both the length check and JSON handling, for long texts that hold only
            // keys or placeholders.
            return Delocalize(text, false, false);
        }

        public static string FilenameLocalize(string filename)
        {
            if (filename.IsNull()) return filename;
            var dir = System.IO.Path.GetDirectoryName(filename);
            var name = System.IO.Path.GetFileNameWithoutExtension(filename);
            var ext = System.IO.Path.GetExtension(filename);
            // The language code goes before the extension, so "docs/help.html" under Italian is
            // checked as "docs/helpit.html". The original name is returned when that file does not
            // exist.
            var tst = System.IO.Path.Combine(dir, name) + current.TwoLetterISOLanguageName + ext;
            if (System.IO.File.Exists(tst)) filename = tst;
            return filename;
        }

        #endregion localize

    }

    /// <summary>
    /// Marker attribute with no members. Any meaning it has comes from code that checks for it.
    /// </summary>
    public class IgnoreLocalizationAttribute : Attribute
    {
    }
}
