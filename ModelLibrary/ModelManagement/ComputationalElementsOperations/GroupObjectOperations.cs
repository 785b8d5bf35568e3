using System.Collections.Generic;
using System.IO;
using System.Linq;
using ModelLibrary;
using Objects;
using Objects.Object;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace ModelManagement.ComputationalElementsOperations
{
    /// <summary>
    /// Groups of elements: adding them to the model, the elements they hold, the group key of
    /// each element.
    /// </summary>
    public static class GroupObjectOperations
    {
        /// <summary>
        /// Name of the file, in the session folder, the groups of the model are saved to.
        /// </summary>
        public const string GroupsFileName = "Templates_Group.xml";

        /// <summary>
        /// Adds group to the templates of the model under a new key, with colour colorIndex of
        /// DefaultValues.Colors; with save, the groups of the model are then written to the
        /// session folder pathSessionDir.
        /// </summary>
        public static void AddInCollection(string pathSessionDir, ref Collections collections, GroupObjects group, int colorIndex, bool save)
        {
            group.Key = collections.Templates.Count == 0 ? 1 : collections.Templates.Keys.Max() + 1;
            group.Color = DefaultValues.Colors[colorIndex % DefaultValues.Colors.Length];
            collections.Templates.Add(group.Key, group);
            if (save && !string.IsNullOrEmpty(pathSessionDir))
            {
                var holder = new Model(WizardEnum.WizardOpen, false);
                foreach (GroupObjects g in collections.Templates.Values.OfType<GroupObjects>())
                    holder.Collections.Templates.Add(g.Key, g);
                Directory.CreateDirectory(pathSessionDir);
                ModelFile.Write(holder, Path.Combine(pathSessionDir, GroupsFileName));
            }
        }

        /// <summary>
        /// Elements of the group: those it lists, those of its sub-groups, those that name it as
        /// their group, and the computational elements generated from any of them.
        /// </summary>
        public static List<Element> GetElements(Collections collections, GroupObjects group)
        {
            var found = new List<Element>();
            var groups = new HashSet<int>();
            AddElements(collections, group, found, groups);
            found.AddRange(ModelSelector.AllElements(collections).Where(e => groups.Contains(e.KeyGroupObjects)));
            foreach (Element e in found.ToList())
                found.AddRange(GetChildren(collections, e));
            return found.Distinct().ToList();
        }

        static void AddElements(Collections collections, GroupObjects group, List<Element> found, HashSet<int> groups)
        {
            if (!groups.Add(group.Key))
                return;
            found.AddRange(group.ElementKeys.Select(p => collections.TryGetElement(p.Key, p.Type)).Where(e => e != null));
            foreach (KeyElementTypePair child in group.ChildrenKeys)
            {
                if (collections.Templates.TryGetValue(child.Key, out var t) && t is GroupObjects g)
                    AddElements(collections, g, found, groups);
            }
        }

        /// <summary>
        /// Computational elements generated from a geometric element.
        /// </summary>
        public static IEnumerable<Element> GetChildren(Collections collections, Element e)
        {
            return e.GetQuadKeysList().Select(k => (Element)collections.Quads.Get(k))
                .Concat(e.GetVertexKeysList().Select(k => collections.Vertices.Get(k)))
                .Concat(e.GetTrussKeysList().Select(k => collections.Truss.Get(k)))
                .Concat(e.GetSolidKeysList().Select(k => collections.Solids.Get(k)))
                .Concat(e is GeometryFrame f ? f.FrameKeys.Select(k => collections.Frames.Get(k)) : new Frame[0])
                .Where(c => c != null);
        }

        /// <summary>
        /// Gives every element listed by a group (and the elements generated from it) the key of
        /// that group; elements of a sub-group take the sub-group's key.
        /// </summary>
        public static void SetGroupKeys(Collections collections)
        {
            foreach (GroupObjects g in collections.Templates.Values.OfType<GroupObjects>().OrderBy(g => Depth(collections, g)))
            {
                foreach (Element e in g.ElementKeys.Select(p => collections.TryGetElement(p.Key, p.Type)).Where(e => e != null).ToList())
                {
                    e.KeyGroupObjects = g.Key;
                    foreach (Element c in GetChildren(collections, e))
                        c.KeyGroupObjects = g.Key;
                }
            }
        }

        // Number of groups above g.
        static int Depth(Collections collections, GroupObjects g)
        {
            int depth = 0;
            var seen = new HashSet<int> { g.Key };
            for (GroupObjects p = Parent(collections, g); p != null && seen.Add(p.Key); p = Parent(collections, p))
                depth++;
            return depth;
        }

        static GroupObjects Parent(Collections collections, GroupObjects g)
        {
            return collections.Templates.Values.OfType<GroupObjects>().FirstOrDefault(p => p.ChildrenKeys.Any(c => c.Key == g.Key));
        }
    }
}
