/*
 * Declares the attributes that mark classes, fields and properties for serialization and carry
 * per-member settings: name, default value, type saving, decimals, order and whether to write at
 * all. The slave variant builds its name from another type. The list and dictionary variants add
 * row and key names and pin several inherited settings to fixed values. NoSerializeAttribute
 * carries no data.
 */
using System;
using BelleLio;

namespace TeltaZo {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Enum | AttributeTargets.Field, Inherited = true)]
    public class SerializeAttribute : Attribute {
        public int order;
        protected string _name;

        /// <summary>
        /// All parameters are optional, so derived constructors that don't chain explicitly still
        /// run this one with its defaults.
        /// </summary>
        public SerializeAttribute(
            string name = null,
            object defaultValue = null,
            bool saveType = true,
            int decimals = Int32.MaxValue,
            bool saveOnlyFull = false,
            int order = 0,
            bool nativeSerializer = false,
            bool saveAsContent = false,
            bool dontSave = false
        ) {
            this._name = name;
            this.defaultValue = defaultValue;
            this.saveType = saveType;
            this.saveOnlyFull = saveOnlyFull;
            // decimals is set only when Defs.IsNull(decimals) returns false; otherwise it stays
            // null.
            if(!Defs.IsNull(decimals)) {
                this.decimals = decimals;
            }
            this.order = order;
            this.nativeSerializer = nativeSerializer;
            this.saveAsContent = saveAsContent;
            this.dontSave = dontSave;
        }

        public virtual object defaultValue { get; set; }
        public virtual bool saveType { get; set; } = true;
        public virtual bool saveOnlyFull { get; set; }
        /// <summary>
        /// visible has no constructor parameter, so it can only be set by a named argument where
        /// the attribute is applied, or by code.
        /// </summary>
        public virtual bool visible { get; set; } = true;
        public virtual int? decimals { get; set; }
        public virtual bool nativeSerializer { get; set; }
        public virtual bool saveAsContent { get; set; }
        public virtual bool dontSave { get; set; }

        public virtual string name {
            get {
                return this._name;
            }
            protected set {
                this._name = value;
            }
        }
    }

    /// <summary>
    /// Names its member after another type: the prefix, the masterType name and the postfix are
    /// joined on the first read of name and cached in _name.
    /// </summary>
    public class SerializeSlaveAttribute : SerializeAttribute {
        public Type masterType;
        string prefix;
        string postfix;

        public SerializeSlaveAttribute(
            Type masterType,
            string prefix = null,
            string postfix = null,
            object defaultValue = null,
            bool saveType = true,
            int decimals = Int32.MaxValue,
            bool saveOnlyFull = false,
            int order = 0,
            bool nativeSerializer = false,
            bool saveAsContent = false,
            bool dontSave = false
        ) : base(null, defaultValue, saveType, decimals, saveOnlyFull, order, nativeSerializer, saveAsContent, dontSave) {
            this.masterType = masterType;
            this.prefix = prefix;
            this.postfix = postfix;
            // The fields are stored before validation. A null masterType makes the constructor
            // throw, and so do a prefix and a postfix that are both empty according to
            // StringUti.IsNull, so at least one of the two is required.
            if(masterType == null) {
                throw new Exception(Uti.PostPostMessage(LexImpl.lexExpr28903));
            }
            if(StringUti.IsNull(prefix)) {
                if(StringUti.IsNull(postfix)) {
                    throw new Exception(Uti.PostPostMessage(LexImpl.lexExpr29309));
                }
            }
        }

        public override string name {
            get {
                // With prefix "Old", no postfix and a masterType whose ReflectUti.Name is "Item",
                // the first read stores "OldItem" and later reads return it unchanged.
                if(this._name == null) {
                    this._name = this.prefix + ReflectUti.Name(masterType) + this.postfix;
                }
                return this._name;
            }
        }
    }

    /// <summary>
    /// Marks a list member. The base constructor runs first with its defaults, so its writes to
    /// defaultValue, decimals, nativeSerializer and saveAsContent land in the overrides below and
    /// are dropped; those four always report null or false.
    /// </summary>
    public class SerializeListAttribute : SerializeAttribute {
        public SerializeListAttribute(
            string name = null,
            bool saveType = true,
            bool saveOnlyFull = false,
            int order = 0,
            string rowName = "Row",
            bool emptyIsDefault = false,
            bool dontSave = false
        ) {
            this.name = name;
            this.saveType = saveType;
            this.saveOnlyFull = saveOnlyFull;
            this.order = order;
            this.rowName = rowName;
            this.emptyIsDefault = emptyIsDefault;
            this.dontSave = dontSave;
        }

        public virtual string rowName { get; set; }
        public virtual bool emptyIsDefault { get; set; }

        public override object defaultValue {
            get {
                return null;
            }
            set { }
        }

        public override int? decimals {
            get {
                return null;
            }
            set { }
        }

        public override bool nativeSerializer {
            get {
                return false;
            }
            set { }
        }

        public override bool saveAsContent {
            get {
                return false;
            }
            set { }
        }
    }
    
    /// <summary>
    /// Follows the same pattern as the list variant and adds keyName; here saveType defaults to
    /// false, where the list and base attributes default to true.
    /// </summary>
    public class SerializeDictionaryAttribute : SerializeAttribute {
        public SerializeDictionaryAttribute(
            string name = null,
            bool saveType = false,
            bool saveOnlyFull = false,
            int order = 0,
            string rowName = "Row",
            string keyName = "Key",
            bool emptyIsDefault = false,
            bool dontSave = false
        ) {
            this.name = name;
            this.saveType = saveType;
            this.saveOnlyFull = saveOnlyFull;
            this.order = order;
            this.rowName = rowName;
            this.keyName = keyName;
            this.emptyIsDefault = emptyIsDefault;
            this.dontSave = dontSave;
        }

        public virtual string rowName { get; set; }
        public virtual string keyName { get; set; }
        public virtual bool emptyIsDefault { get; set; }

        public override object defaultValue {
            get {
                return null;
            }
            set { }
        }

        public override int? decimals {
            get {
                return null;
            }
            set { }
        }

        public override bool nativeSerializer {
            get {
                return false;
            }
            set { }
        }

        public override bool saveAsContent {
            get {
                return false;
            }
            set { }
        }
    }

    /// <summary>
    /// Carries no settings; only its presence on a member can have meaning.
    /// </summary>
    public class NoSerializeAttribute : Attribute {
        public NoSerializeAttribute() { }
    }
}
