using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace ModelManagement
{
    /// <summary>
    /// Selection of the model's elements (by name, group, material, load, type, window): the
    /// selected elements have Selected set and are gathered, kind by kind, in
    /// CollectionsDirectSelected. Each selection adds to the current one.
    /// </summary>
    public static class ModelSelector
    {
        public static Collections CollectionsDirectSelected = new Collections();

        /// <summary>
        /// The element collections of a model, each as its list of elements by key.
        /// </summary>
        internal static IEnumerable<IDictionary> ElementLists(Collections collections)
        {
            foreach (var p in typeof(Collections).GetProperties())
            {
                if (p.PropertyType.IsGenericType || p.PropertyType.BaseType != null && p.PropertyType.BaseType.IsGenericType)
                {
                    object c = p.GetValue(collections);
                    var list = c?.GetType().GetProperty("Collection")?.GetValue(c) as IDictionary;
                    if (list != null)
                        yield return list;
                }
            }
        }

        public static IEnumerable<Element> AllElements(Collections collections)
        {
            return ElementLists(collections).SelectMany(l => l.Values.Cast<Element>());
        }

        /// <summary>
        /// Gathers the selected elements of the model in CollectionsDirectSelected.
        /// </summary>
        public static void UpdateSelected(Collections collections)
        {
            var selected = new Collections();
            foreach (var pair in ElementLists(collections).Zip(ElementLists(selected), (source, dest) => new { source, dest }))
            {
                foreach (Element e in pair.source.Values)
                {
                    if (e.Selected)
                        pair.dest.Add(e.Key, e);
                }
            }
            CollectionsDirectSelected = selected;
        }

        public static void Select(Collections collections, IEnumerable<Element> elements)
        {
            foreach (Element e in elements)
                e.Selected = true;
            UpdateSelected(collections);
        }

        public static void Deselect(Collections collections)
        {
            foreach (Element e in AllElements(collections))
                e.Selected = false;
            UpdateSelected(collections);
        }

        /// <summary>
        /// The first selected element, or null.
        /// </summary>
        public static Element FirstElementSelected()
        {
            return AllElements(CollectionsDirectSelected).FirstOrDefault();
        }

        /// <summary>
        /// Selects the elements whose name contains name (ignoring case) and returns them.
        /// </summary>
        public static List<Element> SelectByName(ref Collections collections, string name)
        {
            var found = AllElements(collections).Where(e => !string.IsNullOrEmpty(name) && (e.Name ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            Select(collections, found);
            return found;
        }

        /// <summary>
        /// Selects the elements of the group and of its sub-groups.
        /// </summary>
        public static void SelectObjectsByGroup(Model model, GroupObjects group)
        {
            Select(model.Collections, GroupObjectOperations.GetElements(model.Collections, group));
        }

        /// <summary>
        /// Selects the elements made of the material materialKey.
        /// </summary>
        public static void SelectObjectsByMaterial(Collections collections, int materialKey)
        {
            Select(collections, AllElements(collections).Where(e => GetMaterialKey(e) == materialKey));
        }

        static int GetMaterialKey(Element e)
        {
            return e is ComputationalElement c ? c.MaterialKey : e is GeometryElement g ? g.MaterialKey : -1;
        }

        /// <summary>
        /// Selects the interfaces between elements of the given materials: with both, those whose
        /// two elements are of those materials, otherwise those with at least one.
        /// </summary>
        public static void SelectInterfaces(Collections collections, List<int> materialKeys, bool both)
        {
            var found = new List<Element>();
            foreach (Interface i in collections.Interfaces.Collection.Values)
            {
                bool in1 = materialKeys.Contains(GetMaterialKey(collections.TryGetElement(i.ParentElementKey1, i.ParentTypeElement1)));
                bool in2 = materialKeys.Contains(GetMaterialKey(collections.TryGetElement(i.ParentElementKey2, i.ParentTypeElement2)));
                if (both ? in1 && in2 : in1 || in2)
                    found.Add(i);
            }
            Select(collections, found);
        }

        /// <summary>
        /// Selects the elements the load template loadKey is applied to.
        /// </summary>
        public static void SelectObjectsByLoads(Collections collections, int loadKey)
        {
            Select(collections, collections.LoadElements.Collection.Values.Where(l => l.IdLoadTemplate == loadKey)
                .Select(l => collections.TryGetElement(l.ElementKey, l.ElementType)).Where(e => e != null));
        }
    }
}
