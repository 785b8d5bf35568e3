using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using EvlaBex.Elastic.Lib;

namespace EvlaBex.Elastic
{
    /// <summary>
    /// Storage behind an ElasticObject: named attributes, child elements, a name, a value and a
    /// parent.
    /// </summary>
    public interface IElasticHierarchyWrapper
    {
        IEnumerable<KeyValuePair<string, ElasticObject>> Attributes { get; }
        IEnumerable<ElasticObject> Elements { get; }
        bool HasAttribute(string name);
        ElasticObject Attribute(string name);
        ElasticObject Element(string name);
        void AddAttribute(string key, ElasticObject value);
        void RemoveAttribute(string key);
        void AddElement(ElasticObject element);
        void RemoveElement(ElasticObject element);
        object InternalContent { get; set; }
        object InternalValue { get; set; }
        string InternalName { get; set; }
        ElasticObject InternalParent { get; set; }
        void SetAttributeValue(string name, object obj);
        object GetAttributeValue(string name);
    }

    /// <summary>
    /// A dynamic object whose members are named attributes, held by a hierarchy wrapper
    /// (SqlUti.GetRecords gives one per row, a member per column).
    /// </summary>
    public class ElasticObject : DynamicObject
    {
        internal readonly IElasticHierarchyWrapper elasticProvider;

        public ElasticObject() : this(null, null)
        {
        }

        public ElasticObject(string name, object value)
        {
            // Every instance gets its own SimpleHierarchyWrapper, and the field is readonly, so
            // the wrapper stays the same for the object's lifetime.
            elasticProvider = new SimpleHierarchyWrapper();
            elasticProvider.InternalName = name;
            elasticProvider.InternalValue = value;
        }

        public string InternalName
        {
            get { return elasticProvider.InternalName; }
            set { elasticProvider.InternalName = value; }
        }

        public object InternalValue
        {
            get { return elasticProvider.InternalValue; }
            set { elasticProvider.InternalValue = value; }
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            // Only attribute keys are reported as dynamic members; elements are not.
            return elasticProvider.Attributes.Select(a => a.Key);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // A missing attribute returns false, so reading it through dynamic raises
            // RuntimeBinderException instead of giving null.
            result = elasticProvider.HasAttribute(binder.Name) ? elasticProvider.GetAttributeValue(binder.Name) : null;
            return elasticProvider.HasAttribute(binder.Name);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Assignment never fails: an unknown name becomes a new attribute, and a known one has
            // its value replaced.
            if (elasticProvider.HasAttribute(binder.Name))
                elasticProvider.SetAttributeValue(binder.Name, value);
            else
                this.Add(binder.Name, value);
            return true;
        }
    }

    public static class DynamicExtensions
    {
        /// <summary>
        /// Adds an attribute; a name already present throws ArgumentException.
        /// </summary>
        public static void Add(this ElasticObject o, string name, object value)
        {
            // The value is wrapped in a new ElasticObject that takes the attribute name as its own
            // name.
            o.elasticProvider.AddAttribute(name, new ElasticObject(name, value));
        }
    }
}
