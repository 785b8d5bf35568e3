/*
 * Stores an elastic node's attributes in a dictionary keyed by name, and its child elements in
 * lists grouped by each child's InternalName. Elements flattens those groups in dictionary order,
 * so Element returns the first child it finds with a matching name. The Internal* properties are
 * plain auto-properties with no checks.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using BelleLio;
using TeltaZo;

namespace EvlaBex.Elastic.Lib
{
    public class SimpleHierarchyWrapper : IElasticHierarchyWrapper
    {
        public SimpleHierarchyWrapper()
        {
        }

        private readonly Dictionary<string, ElasticObject> _attributes = new Dictionary<string, ElasticObject>();

        private readonly Dictionary<string, List<ElasticObject>> _elements = new Dictionary<string, List<ElasticObject>>();

        #region IElasticHierarchyWrapper Members

        public IEnumerable<KeyValuePair<string, ElasticObject>> Attributes
        {
            get { return _attributes; }
        }

        public bool HasAttribute(string name)
        {
            return _attributes.ContainsKey(name);
        }

        /// <summary>
        /// Returns null for an unknown name, whereas the dictionary indexer used in
        /// GetAttributeValue would throw.
        /// </summary>
        public ElasticObject Attribute(string name)
        {
            if (HasAttribute(name))
                return _attributes[name];
            return null;
        }

        public ElasticObject Element(string name)
        {
            return Elements.FirstOrDefault(a => a.InternalName == name);
        }

        public IEnumerable<ElasticObject> Elements
        {
            get { return _elements.SelectMany(a => a.Value, (a, b) => b); }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key already exists and
        /// ArgumentNullException for a null key.
        /// </summary>
        public void AddAttribute(string key, ElasticObject value)
        {
            _attributes.Add(key, value);
        }

        public void RemoveAttribute(string key)
        {
            _attributes.Remove(key);
        }

        /// <summary>
        /// The group is chosen by the InternalName at the time of adding; if the name changes
        /// later, RemoveElement looks in the new group and does not find the element.
        /// </summary>
        public void AddElement(ElasticObject element)
        {
            if (!_elements.ContainsKey(element.InternalName))
                _elements[element.InternalName] = new List<ElasticObject>();
            _elements[element.InternalName].Add(element);
        }

        /// <summary>
        /// An unknown name or element is ignored; only the first matching occurrence is removed,
        /// and an emptied group list stays in the dictionary.
        /// </summary>
        public void RemoveElement(ElasticObject element)
        {
            if (!_elements.ContainsKey(element.InternalName)) return;
            if (_elements[element.InternalName].Contains(element))
                _elements[element.InternalName].Remove(element);
        }

        #endregion

        #region IHierarchyWrapperProvider<ElasticObject> Members

        public object InternalContent { get; set; }
        public object InternalValue { get; set; }
        public string InternalName { get; set; }
        public ElasticObject InternalParent { get; set; }

        /// <summary>
        /// Throws KeyNotFoundException when the attribute is missing, and only sets a value on an
        /// ElasticObject that already exists.
        /// </summary>
        public void SetAttributeValue(string name, object obj)
        {
            _attributes[name].InternalValue = obj;
        }

        public object GetAttributeValue(string name)
        {
            return _attributes[name].InternalValue;
        }

        #endregion
    }
}
