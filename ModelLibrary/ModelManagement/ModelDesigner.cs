using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Loads;
using Objects.Material;
using Objects.Object;
using Objects.Template;
using UtilityLibrary.Tipi;
using Matematics = UtilityLibrary.Matematics;

namespace ModelManagement
{
    /// <summary>
    /// Drawing of the model: the points placed so far by the drawing command in progress, the
    /// snap tolerance, the materials new elements take, the addition of geometric elements by
    /// their points, and the templates (materials, springs, loads) given to the selected ones.
    /// </summary>
    public static class ModelDesigner
    {
        /// <summary>
        /// Snap tolerance: a point closer than R to a node or a snap point takes its position.
        /// </summary>
        public static float R = 10;

        /// <summary>
        /// Points placed by the drawing command in progress, in order.
        /// </summary>
        public static ElementCollection<Node> Nodes = new ElementCollection<Node>();

        public static int MasonryMaterialKey = -1;
        public static int MasonryMaterialVaultKey = -1;
        public static int SteelMaterialKey = -1;

        /// <summary>
        /// The selected elements of the model.
        /// </summary>
        public static List<Element> ElementsSelected => ModelSelector.AllElements(ModelSelector.CollectionsDirectSelected).ToList();

        /// <summary>
        /// Purpose of the templates the property panel offers in a mode of use of the Define
        /// toolbar; null in the other modes.
        /// </summary>
        public static PurposeTypeEnum? TemplatePurpose(ModeOfUseEnum mode)
        {
            switch (mode)
            {
                case ModeOfUseEnum.MATERIAL_TYPE: return PurposeTypeEnum.Masonry;
                case ModeOfUseEnum.STEEL: return PurposeTypeEnum.Steel;
                case ModeOfUseEnum.SPRING_MATERIAL: return PurposeTypeEnum.ELEMENTO_SPRING;
                case ModeOfUseEnum.GEOBASED: return PurposeTypeEnum.Material_Geotechnical;
                case ModeOfUseEnum.FIBER: return PurposeTypeEnum.Fiber;
                case ModeOfUseEnum.CONCRETE: return PurposeTypeEnum.Concrete;
                case ModeOfUseEnum.LOADS: return PurposeTypeEnum.Load;
                default: return null;
            }
        }

        /// <summary>
        /// The templates the property panel offers in mode: those of its purpose, the load
        /// templates of every kind (area, line, point, vault) for loads.
        /// </summary>
        public static List<TemplateBase> GetTemplates(Collections collections, ModeOfUseEnum mode)
        {
            PurposeTypeEnum? purpose = TemplatePurpose(mode);
            return collections.Templates.Values.Where(t => t.PurposeType == purpose
                || purpose == PurposeTypeEnum.Load && PurposeTypeManager.SamePurposeTypeGroup(t.PurposeType, PurposeTypeEnum.Load)).ToList();
        }

        /// <summary>
        /// Gives template to the selected elements but those meshed from a selected element
        /// (they take it from it): a load template as one LoadElement per element (never twice),
        /// a spring template as a copy of its spring to the quads, trusses and geometric elements
        /// (meshed again, their quads take it), a material as the MaterialKey of computational and
        /// geometric elements (meshed again). Returns the elements given the template.
        /// </summary>
        public static List<Element> AssignTemplate(Model model, TemplateBase template)
        {
            Collections c = model.Collections;
            List<Element> selected = ModelSelector.AllElements(c).Where(e => e.Selected).ToList();
            var keys = new HashSet<Tuple<int, ElementTypeEnum>>(selected.Select(e => Tuple.Create(e.Key, e.TypeElem)));
            var given = new List<Element>();
            foreach (Element e in selected.Where(e => !keys.Contains(Tuple.Create(e.ParentKey, e.ParentTypeElement))))
            {
                if (template is LoadTemplate)
                {
                    if (!c.LoadElements.Collection.Values.Any(l => l.ElementKey == e.Key && l.ElementType == e.TypeElem && l.IdLoadTemplate == template.Key))
                        c.LoadElements.Insert(new LoadElement { ElementKey = e.Key, ElementType = e.TypeElem, IdLoadTemplate = template.Key });
                    given.Add(e);
                    continue;
                }
                Spring spring = template is SpringTemplate s ? (Spring)BaseObject.CopyFrom(s.Spring) : null;
                if (spring != null && e is Quad q) q.Spring = spring;
                else if (spring != null && e is Truss t) t.Spring = spring;
                else if (spring != null && e is GeometryElement g) g.Spring = spring;
                else if (template is MaterialBase && e is ComputationalElement ce) ce.MaterialKey = template.Key;
                else if (template is MaterialBase && e is GeometryElement ge) ge.MaterialKey = template.Key;
                else continue;
                given.Add(e);
            }
            SetModified(model, template is LoadTemplate ? Enumerable.Empty<Element>() : given);
            return given;
        }

        /// <summary>
        /// The elements were edited (in the property panel): the model is modified, and the
        /// geometric elements among them are meshed again at the next update of the
        /// computational model.
        /// </summary>
        public static void SetModified(Model model, IEnumerable<Element> elements)
        {
            foreach (Element e in elements)
                e.IsGeometryModified = true;
            model.IsModified = true;
        }

        /// <summary>
        /// Node of the model at point (within the node tolerance); a new geometric node in the
        /// node layer when there is none.
        /// </summary>
        public static Node GetOrAddNode(Collections collections, Vector3 point)
        {
            Node node = collections.Nodes.Collection.Values.FirstOrDefault(n => Vector3.Distance(n.Point, point) <= Matematics.Operations.ToleranceNode);
            if (node == null)
            {
                node = new Node("", point);
                node.SetAsGeometric(true);
                node.LayerKey = collections.Layers.getLayerKey(LayerSetting.Node) ?? collections.Layers.LayerCurrent;
                collections.Nodes.Insert(node);
            }
            return node;
        }

        /// <summary>
        /// Adds a geometric frame from p1 to p2 with the section template sectionTemplateKey and
        /// the section alignment. Returns its key; 0 when the points coincide or the frame is
        /// already there.
        /// </summary>
        public static int TryAddGeometryFrameBy2Point(ref Collections collections, Vector3 p1, Vector3 p2, int sectionTemplateKey, FrameSectionAlignmentEnum alignment)
        {
            if (Vector3.Distance(p1, p2) <= Matematics.Operations.ToleranceNode)
                return 0;
            int k1 = GetOrAddNode(collections, p1).Key, k2 = GetOrAddNode(collections, p2).Key;
            if (collections.GeometryFrames.Collection.Values.Any(f => f.Node1 == k1 && f.Node2 == k2 || f.Node1 == k2 && f.Node2 == k1))
                return 0;
            var frame = new GeometryFrame { SectionTemplateKey = sectionTemplateKey, Alignment = alignment, MaterialKey = SteelMaterialKey, IsGeometryModified = true };
            frame.Node1 = k1;
            frame.Node2 = k2;
            frame.LayerKey = collections.Layers.getLayerKey(LayerSetting.Frame) ?? collections.Layers.LayerCurrent;
            frame.ReferenceSystem.SetFromAxis(p2 - p1, p1);
            return collections.GeometryFrames.Insert(frame);
        }

        /// <summary>
        /// Adds a geometric slab on the perimeter points with the slab section template
        /// sectionTemplateKey. False when two points coincide or a slab on the same nodes is there.
        /// </summary>
        public static bool TryAddGeometrySlab(ref Collections collections, Vector3[] perimeter, int sectionTemplateKey)
        {
            for (int i = 0; i < perimeter.Length; i++)
                if (Vector3.Distance(perimeter[i], perimeter[(i + 1) % perimeter.Length]) <= Matematics.Operations.ToleranceNode)
                    return false;
            Collections c = collections;
            int[] keys = perimeter.Select(p => GetOrAddNode(c, p).Key).ToArray();
            if (collections.GeometrySlabs.Collection.Values.Any(s => s.NodeKeys.OrderBy(k => k).SequenceEqual(keys.OrderBy(k => k))))
                return false;
            var slab = new GeometrySlab { NodeKeys = keys, SectionTemplateKey = sectionTemplateKey, IsGeometryModified = true };
            slab.LayerKey = collections.Layers.getLayerKey(LayerSetting.Panel) ?? collections.Layers.LayerCurrent;
            Vector3 e1 = Vector3.Normalize(perimeter[1] - perimeter[0]);
            Vector3 e3 = Vector3.Normalize(Vector3.Cross(perimeter[1] - perimeter[0], perimeter[perimeter.Length - 1] - perimeter[0]));
            slab.ReferenceSystem.Set(e1, Vector3.Cross(e3, e1), e3, perimeter[0]);
            collections.GeometrySlabs.Insert(slab);
            return true;
        }

        /// <summary>
        /// Adds a support fixing all the degrees of freedom of the node at point. False when the
        /// node has one already.
        /// </summary>
        public static bool TryAddGeometryPointRestraintBy1Point(ref Collections collections, Vector3 point)
        {
            int key = GetOrAddNode(collections, point).Key;
            if (collections.GeometryPointRestraints.Collection.Values.Any(r => r.NodeKeys[0] == key))
                return false;
            var restraint = new GeometryPointRestraint { IsGeometryModified = true };
            restraint.NodeKeys[0] = key;
            restraint.LayerKey = collections.Layers.getLayerKey(LayerSetting.Node) ?? collections.Layers.LayerCurrent;
            collections.GeometryPointRestraints.Insert(restraint);
            return true;
        }
    }

    /// <summary>
    /// Which points the cursor snaps to.
    /// </summary>
    public class SnapSetting
    {
        public bool EndPoint { get; set; } = true;
        public bool MidlePoint { get; set; } = true;
        public bool NearPoint { get; set; }
        public bool IntersectionPoint { get; set; } = true;
        public bool PerpendicularPoint { get; set; } = true;
        public bool OrthoPointX { get; set; } = true;
        public bool OrthoPointY { get; set; } = true;
        public bool OrthoPointZ { get; set; }
        public bool Alignment { get; set; } = true;
        public bool OrthoAlignment { get; set; } = true;
    }

    /// <summary>
    /// Snapping of the cursor to the model while drawing.
    /// </summary>
    public static class ModelSnapOperations
    {
        public static SnapOptionEnum SnapOption = SnapOptionEnum.Automatic;
        public static SnapSetting SnapSetting = new SnapSetting();

        /// <summary>
        /// Point the cursor at point snaps to within ModelDesigner.R: a node (end point), the
        /// middle of a geometric frame or of a quad edge, or, from the last point placed, the
        /// point on the X, Y or Z line through it. False, with point unchanged, when none is near.
        /// </summary>
        public static bool Snap(Collections collections, ref Vector3 point)
        {
            var candidates = new List<Vector3>();
            if (SnapSetting.EndPoint)
                candidates.AddRange(collections.Nodes.Collection.Values.Select(n => n.Point));
            if (SnapSetting.MidlePoint)
            {
                foreach (GeometryFrame f in collections.GeometryFrames.Collection.Values)
                    candidates.AddRange(Edges(collections, f.NodeKeys, false));
                foreach (Quad q in collections.Quads.Collection.Values)
                    candidates.AddRange(Edges(collections, q.NodeKeys, true));
            }
            if (ModelDesigner.Nodes.Count > 0)
            {
                Vector3 last = ModelDesigner.Nodes.Collection.Values.Last().Point;
                if (SnapSetting.OrthoPointX) candidates.Add(new Vector3(point.X, last.Y, last.Z));
                if (SnapSetting.OrthoPointY) candidates.Add(new Vector3(last.X, point.Y, last.Z));
                if (SnapSetting.OrthoPointZ) candidates.Add(new Vector3(last.X, last.Y, point.Z));
            }
            Vector3 p = point;
            var near = candidates.Where(c => Vector3.Distance(c, p) <= ModelDesigner.R).OrderBy(c => Vector3.Distance(c, p)).ToList();
            if (near.Count == 0)
                return false;
            point = near[0];
            return true;
        }

        // Middle points of the edges through the nodes (closed: the last back to the first).
        static IEnumerable<Vector3> Edges(Collections collections, int[] nodeKeys, bool closed)
        {
            int n = nodeKeys.Length;
            for (int i = 0; i < (closed ? n : n - 1); i++)
            {
                Node a = collections.Nodes.Get(nodeKeys[i]), b = collections.Nodes.Get(nodeKeys[(i + 1) % n]);
                if (a != null && b != null)
                    yield return (a.Point + b.Point) / 2;
            }
        }
    }

    /// <summary>
    /// Deep copies of objects.
    /// </summary>
    public static class ObjectCopier
    {
        public static T Clone<T>(T source)
        {
            return (T)BaseObject.CopyFrom(source);
        }
    }
}
