using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement.GeometryElementsOperations;
using Objects;
using Objects.ComputationalElements;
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
        /// Snap tolerance, in pixels of the view: a pick that shows closer than R to a node or a
        /// snap point takes its position.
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
        /// The element a drawing mode makes, with the sizes it takes (the property panel shows it
        /// while the mode is on and nothing is selected): a drawn element is a copy of it on the
        /// picked points, of its material when that is one of the model's, else of the
        /// designer's material of its kind.
        /// </summary>
        public static readonly Dictionary<ModeOfUseEnum, Element> Drawn = new Dictionary<ModeOfUseEnum, Element>
        {
            { ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS, new GeometryPanel { Alignment1 = HorizzontalAlignmentEnum.Center, Alignment2 = HorizzontalAlignmentEnum.Center, Thickness1 = 0.5f, Thickness2 = 0.5f } },
            { ModeOfUseEnum.DRAW_TO_LINE_RESTRAINT, new GeometryLineRestraint { B = 0.8f, H = 0.3f, Alignment = HorizzontalAlignmentEnum.Center } },
            { ModeOfUseEnum.DRAW_SURFACE_BARREL_VAULT_BY_3_POINT, new BarrelVault { Freccia1 = 1.5f, Freccia2 = 1.5f, ThicknessBase = 0.3f, ThicknessKey = 0.3f, IsRestrainedLeft = true, IsRestrainedRight = true } },
            { ModeOfUseEnum.DRAW_ARCH, new Arch { Shape = ShapeArchEnum.Circular, F = 2, W = 1, T0 = 0.5f, T1 = 0.5f, IsRestrainedAtNode1 = true, IsRestrainedAtNode2 = true } },
            { ModeOfUseEnum.DRAW_FIBER_BY_BRUSH, new Fiber { Width = 0.1f } }
        };

        /// <summary>
        /// A pick at point in a drawing mode: the point joins the drawing's points (Nodes); once
        /// the mode has its points it makes its element and asks for the mesh update. Panel by 2
        /// points: a vertical wall on the two opposite corners. Frame by 1 point: a column from
        /// the point down to the next level of the geometric nodes. Frame, line restraint, arch, truss, fibre by
        /// 2 points: from the last point to this one (the next starts here). Barrel vault by 3
        /// points: springing line 1-2 (span) and 2-3, the fourth corner completing the
        /// parallelogram. Opening by 3 points: on the drum nearest to the first point, the angles
        /// and heights the points span. Returns the element made, null while points are missing
        /// or when they make none.
        /// </summary>
        public static Element Design(Collections c, ModeOfUseEnum mode, Vector3 point)
        {
            Nodes.Collection[Nodes.Count + 1] = new Node("", point);
            int count = mode == ModeOfUseEnum.DRAW_GEOMETRY_1_POINT ? 1 : mode == ModeOfUseEnum.DRAW_SURFACE_BARREL_VAULT_BY_3_POINT || mode == ModeOfUseEnum.DRAW_OPENING_SURFACE_BY_3_POINT ? 3 : 2;
            if (Nodes.Count < count)
                return null;
            Vector3[] p = Nodes.Collection.Values.Skip(Nodes.Count - count).Select(n => n.Point).ToArray();
            if (count != 2 || mode == ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS)
                Nodes.Clear();
            for (int i = 0; i + 1 < count; i++)
                if (Vector3.Distance(p[i], p[i + 1]) <= Matematics.Operations.ToleranceNode)
                    return null;
            Element made = null;
            switch (mode)
            {
                case ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS:
                    float z0 = Math.Min(p[0].Z, p[1].Z), z1 = Math.Max(p[0].Z, p[1].Z);
                    var panel = Copy<GeometryPanel>(mode);
                    panel.Point1 = new Vector3(p[0].X, p[0].Y, z0);
                    panel.Point2 = new Vector3(p[1].X, p[1].Y, z0);
                    if (z1 - z0 <= Matematics.Operations.ToleranceNode || Vector3.Distance(panel.Point1, panel.Point2) <= Matematics.Operations.ToleranceNode)
                        return null;
                    panel.NodeKeys = Keys(c, panel.Point1, panel.Point2, new Vector3(p[1].X, p[1].Y, z1), new Vector3(p[0].X, p[0].Y, z1));
                    panel.MaterialKey = Material(c, panel.MaterialKey, MasonryMaterialKey);
                    GeometryPanelOperations.AddInCollection(ref c, panel);
                    made = panel;
                    break;
                case ModeOfUseEnum.DRAW_GEOMETRY_1_POINT:
                    float below = c.Nodes.Collection.Values.Where(n => n.IsGeometric).Select(n => n.Point.Z).Where(z => z < p[0].Z - Matematics.Operations.ToleranceNode).DefaultIfEmpty(float.NaN).Max();
                    if (!float.IsNaN(below))
                        made = AddFrame(c, new Vector3(p[0].X, p[0].Y, below), p[0]);
                    break;
                case ModeOfUseEnum.DRAW_GEOMETRY_BY_TWO_POINTS2:
                    made = AddFrame(c, p[0], p[1]);
                    break;
                case ModeOfUseEnum.DRAW_TO_LINE_RESTRAINT:
                    var restraint = Copy<GeometryLineRestraint>(mode);
                    restraint.NodeKeys = Keys(c, p);
                    restraint.ReferenceSystem.SetFromAxis(p[1] - p[0], p[0]);
                    GeometryLineRestraintOperations.AddInCollection(ref c, restraint);
                    made = restraint;
                    break;
                case ModeOfUseEnum.DRAW_SURFACE_BARREL_VAULT_BY_3_POINT:
                    var vault = Copy<BarrelVault>(mode);
                    vault.NodeKeys = Keys(c, p[0], p[1], p[2], p[0] + p[2] - p[1]);
                    vault.MaterialKey = Material(c, vault.MaterialKey, MasonryMaterialVaultKey);
                    BarrelVaultOperations.AddInCollection(ref c, vault);
                    made = vault;
                    break;
                case ModeOfUseEnum.DRAW_ARCH:
                    var arch = Copy<Arch>(mode);
                    arch.NodeKeys = Keys(c, p);
                    arch.Point1 = p[0];
                    arch.Point2 = p[1];
                    arch.MaterialKey = Material(c, arch.MaterialKey, MasonryMaterialKey);
                    ArchOperations.AddInCollection(ref c, arch);
                    made = arch;
                    break;
                case ModeOfUseEnum.DRAW_TRUSS:
                    var truss = new Truss { NodeKeys = Keys(c, p), MaterialKey = SteelMaterialKey, LayerKey = c.Layers.getLayerKey(LayerSetting.Frame) ?? c.Layers.LayerCurrent };
                    c.Truss.Insert(truss);
                    made = truss;
                    break;
                case ModeOfUseEnum.DRAW_FIBER_BY_BRUSH:
                    var fiber = Copy<Fiber>(mode);
                    FiberMaterial material = c.Templates.Values.OfType<FiberMaterial>().FirstOrDefault();
                    fiber.NodeKeys = Keys(c, p);
                    fiber.MaterialKey = Material(c, fiber.MaterialKey, material == null ? -1 : material.Key);
                    material = c.Templates.Values.OfType<FiberMaterial>().FirstOrDefault(m => m.Key == fiber.MaterialKey);
                    fiber.Thickness[0] = material == null ? 0 : material.Thickness;
                    fiber.LayerKey = c.Layers.getLayerKey(LayerSetting.Frame) ?? c.Layers.LayerCurrent;
                    c.Fibers.Insert(fiber);
                    made = fiber;
                    break;
                case ModeOfUseEnum.DRAW_OPENING_SURFACE_BY_3_POINT:
                    Drum drum = c.Drums.Collection.Values.OrderBy(d => Vector3.Distance(p[0], (c.Nodes.Get(d.NodeKey1).Point + c.Nodes.Get(d.NodeKey2).Point) / 2)).FirstOrDefault();
                    if (drum == null)
                        break;
                    Vector3 o = c.Nodes.Get(drum.NodeKey1).Point;
                    float[] alfa = p.Select(x => (float)((Math.Atan2(x.Y - o.Y, x.X - o.X) * 180 / Math.PI + 360) % 360)).ToArray();
                    var opening = new Opening { Alfa1 = alfa.Min(), Alfa2 = alfa.Max(), Zbottom = p.Min(x => x.Z) - o.Z, Ztop = p.Max(x => x.Z) - o.Z, ParentKey = drum.Key, ParentTypeElement = drum.TypeElem };
                    drum.OpeningKeys.Add(c.Openings.Insert(opening));
                    drum.IsGeometryModified = true;
                    made = opening;
                    break;
            }
            if (made != null)
                ModelOperations.UpdateComputationalModel();
            return made;
        }

        // A copy of the element the mode makes.
        static T Copy<T>(ModeOfUseEnum mode) where T : Element
        {
            return (T)ObjectCopier.Clone(Drawn[mode]);
        }

        // A frame from a to b with the model's first section; null when it is there already.
        static GeometryFrame AddFrame(Collections c, Vector3 a, Vector3 b)
        {
            TemplateBase section = c.Templates.Values.FirstOrDefault(t => PurposeTypeManager.SamePurposeTypeGroup(t.PurposeType, PurposeTypeEnum.Section));
            return c.GeometryFrames.Get(TryAddGeometryFrameBy2Point(ref c, a, b, section == null ? -1 : section.Key, FrameSectionAlignmentEnum.Center));
        }

        // Keys of the nodes at the points (added where there are none).
        static int[] Keys(Collections c, params Vector3[] points)
        {
            return points.Select(x => GetOrAddNode(c, x).Key).ToArray();
        }

        // The material of the drawn element when the model has it, else the designer's one.
        static int Material(Collections c, int key, int designerKey)
        {
            return c.Templates.ContainsKey(key) ? key : designerKey;
        }

        /// <summary>
        /// A pick at point in select mode: selects the node nearest to it and the element under
        /// it, of those the view shows (geometric or computational): among the elements whose
        /// nodes' box comes within R pixels of the point in a view height pixels high, the one
        /// whose centre is nearest.
        /// </summary>
        public static void SelectAt(Collections c, Vector3 point, float height)
        {
            bool computational = ModelDrawer.ViewType == ViewTypeEnum.Computational || ModelDrawer.ViewType == ViewTypeEnum.ViewComputationalModel;
            Element under = null;
            float nearest = float.MaxValue;
            foreach (Element e in ModelSelector.AllElements(c).Where(e => computational ? e is ComputationalElement && !(e is NodeC) : e is GeometryElement))
            {
                Vector3[] p = (e is GeometryElement g ? g.NodeKeys : ((ComputationalElement)e).NodeKeys).Select(k => c.Nodes.Get(k)).Where(n => n != null).Select(n => n.Point).ToArray();
                if (p.Length == 0)
                    continue;
                Vector3 inBox = Vector3.Max(p.Aggregate(Vector3.Min), Vector3.Min(point, p.Aggregate(Vector3.Max)));
                float d = Vector3.Distance(p.Aggregate((a, b) => a + b) / p.Length, point);
                if (ModelDrawer.Camera.Pixels(inBox, point, height) <= R && d < nearest)
                {
                    under = e;
                    nearest = d;
                }
            }
            Node node = c.Nodes.Collection.Values.OrderBy(n => Vector3.Distance(n.Point, point)).FirstOrDefault();
            ModelSelector.Select(c, new[] { node, under }.Where(e => e != null));
        }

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
        /// Point the cursor at point snaps to within ModelDesigner.R pixels, as ModelDrawer.Camera
        /// shows them in a view height pixels high: a node (end point), the
        /// middle of a geometric frame or of a quad edge, or, from the last point placed, the
        /// point on the X, Y or Z line through it. False, with point unchanged, when none is near.
        /// </summary>
        public static bool Snap(Collections collections, ref Vector3 point, float height)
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
            var near = candidates.Where(c => ModelDrawer.Camera.Pixels(c, p, height) <= ModelDesigner.R).OrderBy(c => ModelDrawer.Camera.Pixels(c, p, height)).ToList();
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
