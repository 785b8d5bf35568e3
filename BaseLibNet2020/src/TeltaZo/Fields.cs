/*
 * Keeps one process-wide registry of field definitions keyed by name, filled either from
 * ready-made definition objects or by parsing an XML string. LoadXml hands each top-level "fields"
 * element to loadNode, which walks it recursively. Known element names become one of the nested
 * definition classes. Any other element is treated as a category whose name is added, with a dot,
 * to the names of the fields below it. Add, Clear and LoadXml change the shared dictionary only
 * while holding lockObject, and a later definition with an already-used name replaces the earlier
 * one. The interfaces at the end give consumers a read-only view of each kind of field.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Globalization;
using TeltaZo;

namespace TeltaZo {
    /// <summary>
    /// Manager per le definizioni dei campi
    /// </summary>
    public static partial class Fields {
        /// <summary>
        /// Backing store shared by Campi, instances and every loader, keyed by the full dotted
        /// field name; the default string comparer makes keys case-sensitive, so "Motor.x" and
        /// "motor.x" are different entries.
        /// </summary>
        private static Dictionary<string, IDefinition> __instances = new Dictionary<string, IDefinition>();
        /// <summary>
        /// Returns the very dictionary the loaders write into, not a copy, and reads it without
        /// taking lockObject, so anything done through it is not ordered with concurrent Add, Clear
        /// or LoadXml calls unless the caller locks lockObject.
        /// </summary>
        public static Dictionary<string, IDefinition> Campi { get { return __instances; } }


        /// <summary>
        /// Svuota l'elenco
        /// </summary>
        public static void Clear() {
            // Taking the same lock as Add and LoadXml keeps a Clear from landing in the middle of
            // a load.
            lock (lockObject) {
                __instances.Clear();
            }
        }

        /// <summary>
        /// Definitions with a null or empty name are skipped; a repeated name overwrites, so the
        /// last one in the sequence wins. The sequence itself and its elements must not be null,
        /// since the loop and the f.name read would throw.
        /// </summary>
        public static void Add(IEnumerable<IDefinition> fields) {
            lock (lockObject) {
                foreach (IDefinition f in fields) {
                    if (!string.IsNullOrEmpty(f.name)) {
                        __instances[f.name] = f;
                    }
                }
            }
        }



        /// <summary>
        /// Carica dei campi in formato XML
        /// </summary>
        public static void LoadXml(string xml) {
            // The whole parse runs inside the lock. If doc.LoadXml throws on malformed XML nothing
            // has been stored yet, but an exception from a bad attribute value later in loadNode
            // leaves the definitions already stored in place.
            lock (lockObject) {
                XmlDocument doc = new XmlDocument();

                doc.LoadXml(xml);

                // ChildNodes of the document holds the XML declaration, top-level comments and the
                // single root element, so fields load only when the root element is literally
                // named "fields"; any other root name adds nothing and raises no error.
                foreach (XmlNode defNode in doc.ChildNodes) {
                    if (defNode.Name == "fields") {
                        // Starting with an empty prefix and isCategory false keeps "fields" itself
                        // out of every stored name.
                        loadNode(defNode, string.Empty, false);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive worker that does not lock by itself and relies on LoadXml holding lockObject.
        /// prefix collects the names of the enclosing category elements; for example
        /// &lt;fields&gt;&lt;motor&gt;&lt;numeric name="power"/&gt;&lt;/motor&gt;&lt;/fields&gt;
        /// stores "motor.power", and one more level &lt;a&gt;&lt;b&gt;&lt;string
        /// name="x"/&gt;&lt;/b&gt;&lt;/a&gt; gives "a.b.x".
        /// </summary>
        private static void loadNode(XmlNode defNode, string prefix, bool isCategory) {
            if (isCategory) {
                // The category name is added only when recursing through the default branch, never
                // for the root.
                prefix = prefix + defNode.Name + ".";
            }
            // Non-element children such as comments or text have names like "#comment"; they reach
            // the default branch but have no children, so the recursion adds nothing for them.
            foreach (XmlNode fldNode in defNode.ChildNodes) {
                // Element names are matched exactly and case-sensitively; <String> would be taken
                // as a category, not a text field.
                switch (fldNode.Name) {
                    case "string": {
                            // Inside Fields, String resolves to the nested definition class below,
                            // not System.String.
                            String txt = new String();
                            // Unknown attributes are ignored silently. name is the only attribute
                            // that gets the category prefix.
                            foreach (XmlAttribute attr in fldNode.Attributes) {
                                switch (attr.Name) {
                                    case "name":
                                        txt.name = prefix + attr.Value;
                                        break;
                                    case "label":
                                        txt.label = attr.Value;
                                        break;
                                    case "tooltip":
                                        txt.tooltip = attr.Value;
                                        break;
                                    case "placeHolder":
                                        txt.placeHolder = attr.Value;
                                        break;
                                    case "maxLength":
                                        // int.Parse uses the current culture and throws
                                        // FormatException or OverflowException on a bad value,
                                        // which stops the rest of the load.
                                        txt.maxLength = int.Parse(attr.Value);
                                        break;
                                    case "required":
                                        // bool.Parse accepts "true" or "false" in any letter case;
                                        // values such as "1" or "yes" throw FormatException.
                                        txt.required = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "readOnly":
                                        txt.readOnly = bool.Parse(attr.Value.Trim());
                                        break;
                                }
                            }
                            // Each option child adds one suggestion text in document order.
                            // Duplicates are kept, and options without a non-empty text attribute
                            // are dropped.
                            foreach (XmlNode itNode in fldNode.ChildNodes) {
                                if (itNode.Name == "option") {
                                    string text = string.Empty;
                                    foreach (XmlAttribute attr in itNode.Attributes) {
                                        if (attr.Name == "text") {
                                            text = attr.Value;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(text)) {
                                        txt.vItems.Add(text);
                                    }
                                }
                            }
                            // Elements with no name attribute are parsed and then discarded. An
                            // explicit name="" inside category "motor" still becomes "motor." and
                            // is stored under that key.
                            if (!string.IsNullOrEmpty(txt.name)) {
                                __instances[txt.name] = txt;
                            }
                            break;
                        }
                    case "select": {
                            // Same common attributes as the text field, with no maxLength.
                            Select sel = new Select();
                            foreach (XmlAttribute attr in fldNode.Attributes) {
                                switch (attr.Name) {
                                    case "name":
                                        sel.name = prefix + attr.Value;
                                        break;
                                    case "label":
                                        sel.label = attr.Value;
                                        break;
                                    case "tooltip":
                                        sel.tooltip = attr.Value;
                                        break;
                                    case "placeHolder":
                                        sel.placeHolder = attr.Value;
                                        break;
                                    case "required":
                                        sel.required = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "readOnly":
                                        sel.readOnly = bool.Parse(attr.Value.Trim());
                                        break;
                                }
                            }
                            foreach (XmlNode itNode in fldNode.ChildNodes) {
                                if (itNode.Name == "option") {
                                    string text = string.Empty;
                                    // value starts as null, not empty, so the ?? below can tell a
                                    // missing value attribute from an empty one.
                                    string value = null;
                                    foreach (XmlAttribute attr in itNode.Attributes) {
                                        switch (attr.Name) {
                                            case "text":
                                                text = attr.Value;
                                                break;
                                            case "value":
                                                value = attr.Value;
                                                break;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(text)) {
                                        // A missing value falls back to the text: <option
                                        // text="Yes"/> stores ("Yes", "Yes"), while value="" keeps
                                        // "" because ?? replaces only null. Value is always stored
                                        // as a string even though the slot is typed object.
                                        sel.vItems.Add((text, value ?? text));
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(sel.name)) {
                                __instances[sel.name] = sel;
                            }
                            break;
                        }
                    case "color": {
                            // Color fields read only the common attributes; any child elements are
                            // ignored.
                            ColorType color = new ColorType();
                            foreach (XmlAttribute attr in fldNode.Attributes) {
                                switch (attr.Name) {
                                    case "name":
                                        color.name = prefix + attr.Value;
                                        break;
                                    case "label":
                                        color.label = attr.Value;
                                        break;
                                    case "tooltip":
                                        color.tooltip = attr.Value;
                                        break;
                                    case "placeHolder":
                                        color.placeHolder = attr.Value;
                                        break;
                                    case "required":
                                        color.required = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "readOnly":
                                        color.readOnly = bool.Parse(attr.Value.Trim());
                                        break;
                                }
                            }
                            if (!string.IsNullOrEmpty(color.name)) {
                                __instances[color.name] = color;
                            }
                            break;
                        }
                    case "radio": {
                            // Like select, but each option may also carry its own tooltip.
                            Radio radio = new Radio();
                            foreach (XmlAttribute attr in fldNode.Attributes) {
                                switch (attr.Name) {
                                    case "name":
                                        radio.name = prefix + attr.Value;
                                        break;
                                    case "label":
                                        radio.label = attr.Value;
                                        break;
                                    case "tooltip":
                                        radio.tooltip = attr.Value;
                                        break;
                                    case "placeHolder":
                                        radio.placeHolder = attr.Value;
                                        break;
                                    case "required":
                                        radio.required = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "readOnly":
                                        radio.readOnly = bool.Parse(attr.Value.Trim());
                                        break;
                                }
                            }
                            foreach (XmlNode itNode in fldNode.ChildNodes) {
                                if (itNode.Name == "option") {
                                    string text = string.Empty;
                                    string value = null;
                                    string tooltip = null;
                                    foreach (XmlAttribute attr in itNode.Attributes) {
                                        switch (attr.Name) {
                                            case "text":
                                            // "label" is an alias for "text"; when an option has
                                            // both, whichever attribute comes later in the element
                                            // sets the text.
                                            case "label":
                                                text = attr.Value;
                                                break;
                                            case "value":
                                                value = attr.Value;
                                                break;
                                            case "tooltip":
                                                tooltip = attr.Value;
                                                break;
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(text)) {
                                        // The option tooltip stays null when absent; the value
                                        // falls back to the text as for select.
                                        radio.vItems.Add((text, value ?? text, tooltip));
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(radio.name)) {
                                __instances[radio.name] = radio;
                            }
                            break;
                        }
                    case "check": {
                            // useLabelOnControl starts true from its property initializer and
                            // changes only when the attribute is present.
                            Check chk = new Check();
                            foreach (XmlAttribute attr in fldNode.Attributes) {
                                switch (attr.Name) {
                                    case "name":
                                        chk.name = prefix + attr.Value;
                                        break;
                                    case "label":
                                        chk.label = attr.Value;
                                        break;
                                    case "tooltip":
                                        chk.tooltip = attr.Value;
                                        break;
                                    case "placeHolder":
                                        chk.placeHolder = attr.Value;
                                        break;
                                    case "required":
                                        chk.required = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "readOnly":
                                        chk.readOnly = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "useLabelOnControl":
                                        chk.useLabelOnControl = bool.Parse(attr.Value.Trim());
                                        break;
                                }
                            }
                            if (!string.IsNullOrEmpty(chk.name)) {
                                __instances[chk.name] = chk;
                            }
                            break;
                        }
                    case "numeric": {
                            // The constructor sets defaults that each attribute below may
                            // override: decimals 2, min and max spanning the whole double range,
                            // scale 1.
                            Numeric num = new Numeric();
                            foreach (XmlAttribute attr in fldNode.Attributes) {
                                switch (attr.Name) {
                                    case "name":
                                        num.name = prefix + attr.Value;
                                        break;
                                    case "label":
                                        num.label = attr.Value;
                                        break;
                                    case "tooltip":
                                        num.tooltip = attr.Value;
                                        break;
                                    case "placeHolder":
                                        num.placeHolder = attr.Value;
                                        break;
                                    case "min":
                                        // min, max and scale are parsed with the invariant
                                        // culture, so the decimal separator must be a dot on every
                                        // machine, for example scale="0.01"; a comma is not read
                                        // as a decimal point. min is not checked against max.
                                        num.min = double.Parse(attr.Value, CultureInfo.InvariantCulture);
                                        break;
                                    case "max":
                                        num.max = double.Parse(attr.Value, CultureInfo.InvariantCulture);
                                        break;
                                    case "scale":
                                        num.scale = double.Parse(attr.Value, CultureInfo.InvariantCulture);
                                        break;
                                    case "unit":
                                        num.unit = attr.Value;
                                        break;
                                    case "decimals":
                                        // decimals is parsed with the current culture, unlike the
                                        // double attributes above.
                                        num.decimals = int.Parse(attr.Value);
                                        break;
                                    case "required":
                                        num.required = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "readOnly":
                                        num.readOnly = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "fieldNameDefault":
                                        // fieldNameDefault is kept verbatim and does not receive
                                        // the category prefix that name does.
                                        num.fieldNameDefault = attr.Value;
                                        break;
                                }
                            }
                            if (!string.IsNullOrEmpty(num.name)) {
                                __instances[num.name] = num;
                            }
                            break;
                        }
                    case "date": {
                            // Date fields read only the common attributes.
                            Date date = new Date();
                            foreach (XmlAttribute attr in fldNode.Attributes) {
                                switch (attr.Name) {
                                    case "name":
                                        date.name = prefix + attr.Value;
                                        break;
                                    case "label":
                                        date.label = attr.Value;
                                        break;
                                    case "tooltip":
                                        date.tooltip = attr.Value;
                                        break;
                                    case "placeHolder":
                                        date.placeHolder = attr.Value;
                                        break;
                                    case "required":
                                        date.required = bool.Parse(attr.Value.Trim());
                                        break;
                                    case "readOnly":
                                        date.readOnly = bool.Parse(attr.Value.Trim());
                                        break;
                                }
                            }
                            if (!string.IsNullOrEmpty(date.name)) {
                                __instances[date.name] = date;
                            }
                            break;
                        }
                    default:
                        // Any unrecognised element becomes a category: its name is added to the
                        // prefix and its children are scanned again, to any depth, so a nested
                        // element named "fields" would only add "fields." to the names below it.
                        loadNode(fldNode, prefix, true);
                        break;
                }
            }
        }

        #region Properties
        /// <summary>
        /// The lock is held only while the reference is read. Code that enumerates or changes the
        /// returned dictionary must lock lockObject itself to be ordered with Add, Clear or
        /// LoadXml.
        /// </summary>
        internal static Dictionary<string, IDefinition> instances {
            get {
                lock (Fields.lockObject) {
                    return __instances;
                }
            }
        }

        /// <summary>
        /// Single lock object created once and shared by every writer of the registry. It is public
        /// so outside code can hold it across several reads of Campi or instances.
        /// </summary>
        public static object lockObject { get; } = new object();
        #endregion

        #region Defs

        /// <summary>
        /// Text field definition. vItems is the public, mutable list that the loader fills with
        /// option texts.
        /// </summary>
        public class String : IString {
            public List<string> vItems = new List<string>();

            public String() {
                // int.MaxValue stands in for a definition that gives no maxLength attribute.
                maxLength = int.MaxValue;
            }

            #region Properties
            public string name { get; set; }
            public string label { get; set; }
            public string tooltip { get; set; }

            public string placeHolder { get; set; }

            public bool readOnly { get; set; }

            public bool required { get; set; }

            public int maxLength { get; set; }

            /// <summary>
            /// An iterator over vItems, so each enumeration sees the list as it is then. Changing
            /// vItems during an enumeration makes the List enumerator throw
            /// InvalidOperationException.
            /// </summary>
            public IEnumerable<string> items {
                get {
                    foreach (string itm in vItems) {
                        yield return itm;
                    }
                }
            }
            #endregion
            #region Methods
            public override string ToString() {
                // With a null name this yields just " String"; the other classes follow the same
                // pattern with their own suffix.
                return name + " String";
            }
            #endregion
        }
        /// <summary>
        /// Numeric field definition; the type-specific data is range, scale, unit, decimals and
        /// fieldNameDefault.
        /// </summary>
        public class Numeric : INumeric {

            public Numeric() {
                decimals = 2;
                min = double.MinValue;
                max = double.MaxValue;
            }

            #region Properties
            public string name { get; set; }
            public string label { get; set; }

            public string tooltip { get; set; }

            public bool readOnly { get; set; }

            public double min { get; set; }

            public double max { get; set; }

            /// <summary>
            /// The initializer runs before the constructor body, so scale is 1 unless XML or a
            /// caller sets it.
            /// </summary>
            public double scale { get; set; } = 1;

            public string unit { get; set; }

            public int decimals { get; set; }

            public string placeHolder { get; set; }

            public bool required { get; set; }

            public string fieldNameDefault { get; set; }
            #endregion

            #region Methods
            public override string ToString() {
                return name + " Numeric";
            }
            #endregion
        }

        public class Select : ISelect
        {
            /// <summary>
            /// Option list of text/value pairs. The loader stores only strings as Value, and items
            /// exposes the list lazily in insertion order.
            /// </summary>
            public List<(string Text, object Value)> vItems = new List<(string Text, object Value)>();

            #region Properties
            public string name { get; set; }
            public string label { get; set; }
            public string tooltip { get; set; }
            public string placeHolder { get; set; }
            public bool required { get; set; }
            public bool readOnly { get; set; }

            public IEnumerable<(string Text, object Value)> items
            {
                get
                {
                    foreach (var itm in vItems)
                    {
                        yield return itm;
                    }
                }
            }
            #endregion

            #region Methods
            public override string ToString() {
                return name + " Select";
            }
            #endregion
        }

        public class Radio : IRadio {
            /// <summary>
            /// Option list of text, value and per-option tooltip, filled and exposed the same way
            /// as Select.
            /// </summary>
            public List<(string Text, object Value, string Tooltip)> vItems = new List<(string Text, object Value, string Tooltip)>();

            #region Properties
            public string name { get; set; }
            public string label { get; set; }
            public string tooltip { get; set; }
            public string placeHolder { get; set; }
            public bool required { get; set; }
            public bool readOnly { get; set; }

            public IEnumerable<(string Text, object Value, string Tooltip)> items
            {
                get
                {
                    foreach (var itm in vItems)
                    {
                        yield return itm;
                    }
                }
            }
            #endregion

            #region Methods
            public override string ToString() {
                return name + " Radio";
            }
            #endregion
        }
        /// <summary>
        /// Date field with only the common properties; the loader sets nothing beyond them.
        /// </summary>
        public class Date : IDate {
            #region Properties
            public string name { get; set; }
            public string label { get; set; }
            public string tooltip { get; set; }
            public string placeHolder { get; set; }
            public bool required { get; set; }
            public bool readOnly { get; set; }
            #endregion

            #region Methods
            public override string ToString() {
                return name + " Date";
            }
            #endregion
        }

        public class Check : ICheck {
            #region Properties
            public string name { get; set; }
            public string label { get; set; }
            public string tooltip { get; set; }
            public string placeHolder { get; set; }
            public bool required { get; set; }
            public bool readOnly { get; set; }
            /// <summary>
            /// Defaults to true, matching the loader's starting value when the XML omits the
            /// attribute.
            /// </summary>
            public bool useLabelOnControl { get; set; } = true;
            #endregion

            #region Methods
            public override string ToString() {
                return name + " Check";
            }
            #endregion
        }
        /// <summary>
        /// Color field with only the common properties; the class is named ColorType and its
        /// ToString suffix is " Color".
        /// </summary>
        public class ColorType : IColor {
            #region Properties
            public string name { get; set; }
            public string label { get; set; }
            public string tooltip { get; set; }
            public string placeHolder { get; set; }
            public bool required { get; set; }
            public bool readOnly { get; set; }
            #endregion

            #region Methods
            public override string ToString() {
                return name + " Color";
            }
            #endregion
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Attribute carrying a field name in a public field set by the constructor; no
        /// AttributeUsage is declared, so the framework defaults apply.
        /// </summary>
        public class FieldDefinitionAttribute : Attribute {
            public string name;

            public FieldDefinitionAttribute(string name) {
                this.name = name;
            }

        }
        #endregion
        #region Interfaces
        /// <summary>
        /// Common read-only shape of every stored definition. The registry holds values as this
        /// type, so consumers test for the derived interfaces to reach type-specific data.
        /// </summary>
        public interface IDefinition {
            string name { get; }
            string label { get; }
            string tooltip { get; }
            string placeHolder { get; }
            bool required { get; }
            bool readOnly { get; }
        }
        /// <summary>
        /// maxLength is int.MaxValue when no limit was given, and items are the option texts in XML
        /// order.
        /// </summary>
        public interface IString : IDefinition {
            int maxLength { get; }
            IEnumerable<string> items { get; }
        }
        public interface INumeric : IDefinition {
            double min { get; }
            double max { get; }
            /// <summary>
            /// scala sul dato:
            /// - 1 per visualizzazione normale
            /// - 0,01 per cambiare l'unita dal concreto al percentuale e viceversa (divido per 100)
            /// </summary>
            double scale { get; }
            /// <summary>
            /// unit is free text copied from the XML, or null when absent.
            /// </summary>
            string unit { get; }
            /// <summary>
            /// decimals defaults to 2 in Numeric.
            /// </summary>
            int decimals { get; }
            /// <summary>
            /// Unprefixed name taken verbatim from the XML, unlike name.
            /// </summary>
            string fieldNameDefault { get; }
        }
        public interface ISelect : IDefinition
        {
            /// <summary>
            /// Each Value is the option's value attribute, or its text when the attribute is
            /// missing.
            /// </summary>
            IEnumerable<(string Text, object Value)> items { get; }
        }
        public interface IRadio : IDefinition
        {
            /// <summary>
            /// Tooltip is null for options that have none.
            /// </summary>
            IEnumerable<(string Text, object Value, string Tooltip)> items { get; }
        }
        public interface ICheck : IDefinition {
            /// <summary>
            /// True unless the XML sets it to false.
            /// </summary>
            bool useLabelOnControl { get; }
        }
        #endregion
    }
}
