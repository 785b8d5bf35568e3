/*
 * Attributes marking fields and properties for copying, carrying key-value parameters, renaming
 * and nullability. ParamAttribute holds one pair and may repeat on a field. ParamsAttribute packs
 * up to four pairs into one dictionary, each larger constructor chaining to the smaller one.
 */
using System;

namespace TeltaZo
{
    /// <summary>
    /// Class property deep clone
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class DeepCopyAttribute : Attribute
    {
    }

    /// <summary>
    /// 指定不clone
    /// </summary>
    public class NotCopyAttribute : Attribute
    {
    }


    /// <summary>
    /// 为class领域，属性记录额外附加信息，
    /// 如同一个property不同语言的描述，领域备注等.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class ParamAttribute : Attribute
    {
        internal string key;
        internal object value;
        public ParamAttribute(string key, object value)
        {
            this.key = key;
            this.value = value;
        }
    }


    /// <summary>
    /// 为class领域，属性记录额外附加信息，
    /// 如同一个property不同语言的描述，领域备注等.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ParamsAttribute : Attribute
    {
        private System.Collections.Generic.Dictionary<string, object> vParams = new System.Collections.Generic.Dictionary<string, object>();
        public ParamsAttribute(string key1, object value1)
        {
            // Indexer assignment, so a repeated key keeps the later value: ("a",1,"a",2) stores
            // a=2.
            vParams[key1] = value1;
        }

        /// <summary>
        /// Each larger constructor first runs the smaller one, so pairs are added from key1 to key4
        /// and a later duplicate overwrites an earlier one.
        /// </summary>
        public ParamsAttribute(string key1, object value1, string key2, object value2) : this(key1, value1)
        {
            vParams[key2] = value2;
        }
        public ParamsAttribute(string key1, object value1, string key2, object value2, string key3, object value3) : this(key1, value1, key2, value2)
        {
            vParams[key3] = value3;
        }
        public ParamsAttribute(string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4) : this(key1, value1, key2, value2, key3, value3)
        {
            vParams[key4] = value4;
        }

        public bool HasParam(string name)
        {
            return vParams.ContainsKey(name);
        }

        public object this[string name]
        {
            get
            {
                // A missing key returns null, the same as a stored null value; HasParam tells the
                // two cases apart.
                if (!this.HasParam(name)) return null;
                return this.vParams[name];
            }
        }

        /// <summary>
        /// Simple key and value pair; the pairs of ParamsAttribute themselves live in vParams.
        /// </summary>
        internal class KeyValue
        {
            public string key;
            public object value;
            public KeyValue(string key, object value)
            {
                this.key = key;
                this.value = value;
            }
        }

    }
    /// <summary>
    ///使已定义的标识符的属性名与序列化名称不同（外部系统要求),在serialize,deserialize,copy前都有转换。
    /// </summary>
    public class NameAttribute : Attribute
    {
        public string name;
        public NameAttribute(string name)
        {
            this.name = name;
        }
    }

    public class NullableAttribute : Attribute
    {
        public NullableAttribute()
        {
        }
    }

}
